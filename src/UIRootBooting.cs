/*
 * Drives a boot screen. Begin keeps the object across scene loads and starts a label fade.
 * IsPlaying lets a caller wait for that fade, and End fades the panel out and then destroys the
 * object.
 */
using UnityEngine;
using DG.Tweening;

public class UIRootBooting : MonoBehaviour
{
	public UISprite spriteTalmeTor;

	public UILabel[] talmetorLabels;

	Sequence	seq;

	public void Begin()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);

		seq =  DOTween.Sequence();

		// Label 0 fades in over 3s; labels 1 to 4 fade from 0.5 to 0 over 2s at the same start.
		// talmetorLabels needs at least 5 entries.
		seq.Append(DOTween.To( a=> talmetorLabels[0].alpha = a,0.0f,1.0f,3.0f).SetEase(Ease.Linear));
		seq.Join(DOTween.To( a=> talmetorLabels[1].alpha = a,0.5f,0.0f,2.0f).SetEase(Ease.Linear));
		seq.Join(DOTween.To( a=> talmetorLabels[2].alpha = a,0.5f,0.0f,2.0f).SetEase(Ease.Linear));
		seq.Join(DOTween.To( a=> talmetorLabels[3].alpha = a,0.5f,0.0f,2.0f).SetEase(Ease.Linear));
		seq.Join(DOTween.To( a=> talmetorLabels[4].alpha = a,0.5f,0.0f,2.0f).SetEase(Ease.Linear));
	}

	public bool IsPlaying()
	{
		// Before Begin there is no sequence, so this reports not playing.
		if(null==seq)
		{
			return false;
		}

		return seq.IsPlaying();
	}

	public void End()
	{
		UIPanel panel = GetComponent<UIPanel>();

		DOTween.To(alpha => panel.alpha = alpha, 1.0f, 0.0f, 0.6f).SetEase(Ease.OutBack).OnComplete(()=>
		{
			// Destroy runs only after the fade completes.
			GameObject.Destroy(gameObject);
		});

	}

}
