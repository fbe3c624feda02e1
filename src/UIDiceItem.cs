/*
 * Links one 2D list entry to a 3D dice transform and animates that dice when it is grabbed or
 * relaxed. Ready records the target's base transform, TryGrabOrRelax plays DOTween sequences
 * relative to it, and OnDisable stops the sequence and puts the base values back.
 */
using UnityEngine;
using DG.Tweening;

public class UIDiceItem : MonoBehaviour {
	public UISprite		sprite { get; private set; }
	public Transform	grabbedTarget { get; private set; }
	public int 			index { get; private set; }
	public DiceData		diceData { get; private set; }
	
	public Vector3		baseLocalPosition 	{ get; private set; }
	public Vector3 		baseLocalScale 		{ get; private set; }
	public Quaternion	baseLocalRotation	{ get; private set; }

	public bool 		isGrabbed { get; private set; }
	/// <summary>
	/// Only the current animation sequence is kept, so starting a new one first stops the old one.
	/// </summary>
	private Sequence 	seq;

	/// <summary>
	/// Ready must be called before grabbing, because the base transform saved here is what every
	/// animation and the OnDisable restore work from.
	/// </summary>
	public void Ready(int thatIndex, Transform grabbableTarget, DiceData thatDiceData) {
		sprite				= GetComponent<UISprite>();
		grabbedTarget 		= grabbableTarget;
		index				= thatIndex;
		diceData			= thatDiceData;

		baseLocalPosition 	= grabbedTarget.localPosition;
		baseLocalScale 		= grabbedTarget.localScale;
		baseLocalRotation	= grabbedTarget.localRotation;
	}

	private void OnDisable() {
		if ( null != seq ) {
			// Kill(false) stops the sequence without jumping it to its end, and the transform is
			// then restored directly.
			seq.Kill(false);
		}

		if ( Singleton<GApp>.isQuitting == false &&
		     null != grabbedTarget ) {
			isGrabbed	  = false;

			grabbedTarget.localPosition  = baseLocalPosition;
			grabbedTarget.localScale     = baseLocalScale;
			grabbedTarget.localRotation  = baseLocalRotation;
		}
	}

	public string GetDiceName() {
		return Singleton<GApp>.instance.dataManager.GetLang(diceData.nameKey);
	}

	public void TryGrabOrRelax(bool grabOrRelax) {
		// The call does nothing when the state is unchanged, so it is safe to call every frame
		// without restarting the tweens.
		if ( isGrabbed == grabOrRelax ) {
			return;
		}

		isGrabbed = grabOrRelax;

		if (null != seq) {
			seq.Kill(false);
		}

		if (isGrabbed) {
			// Grabbing scales the target from 1× to 2.5× its base scale and raises it 5 local
			// units over 0.35 s, both with OutBack. At the same time it rotates to (45,45,45) over
			// 0.5 s.
			seq = DOTween.Sequence();

			seq.Append(DOTween.To((float scale) => {
				grabbedTarget.localScale = baseLocalScale * scale;
			}, 1f, 2.5f, 0.35f).SetEase(Ease.OutBack));
			seq.Join(grabbedTarget.DOLocalMoveY(baseLocalPosition.y + 5, 0.35f).SetEase(Ease.OutBack));
			seq.Join(grabbedTarget.DOLocalRotateQuaternion(Quaternion.Euler(45, 45, 45), 0.5f));
		} else {
			seq = DOTween.Sequence();

			seq.Append(grabbedTarget.DOLocalRotateQuaternion(Quaternion.Euler(Vector3.one), 0.35f));
			seq.Join(grabbedTarget.DOLocalMoveY(baseLocalPosition.y, 0.35f).SetEase(Ease.OutBack));
			// Relaxing runs the same tweens in reverse. The scale shrink is shorter, at 0.2 s, and
			// the scale tween starts at 2.5× even if a grab was cut off partway.
			seq.Join(DOTween.To((float scale) => {
				grabbedTarget.localScale = baseLocalScale * scale;
			}, 2.5f, 1f, 0.2f).SetEase(Ease.OutBack));
		}
	}
}
