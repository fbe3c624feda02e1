/*
 * Plays the assigned click clip as a non-spatial sound when invoked.
 */
using UnityEngine;

public class AudioEventer : MonoBehaviour
{
	public AudioClip clickAudioClip;

	public void OnClick()
	{
		Singleton<GApp>.instance.soundManager.Play(Vector3.zero, clickAudioClip, 0);
	}
}
