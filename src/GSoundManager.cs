/*
 * Plays one-shot sounds through a pool of AudioHost objects, each a hidden child GameObject with
 * an AudioSource. GSoundManager.Play takes a host with Pop, starts the clip, and hands the host
 * back with Push after a delay. Pop reuses the most recently pooled host and creates a new one
 * only when the pool is empty.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;


public class AudioHost
{
	public int id { get; private set; }
	public GameObject go
	{
		get;
		private set;
	}

	AudioSource source { get; set; }
	GSoundManager manager { get; set; }

	/// <summary>
	/// Static, so it is shared by all managers and object names keep counting up across them.
	/// </summary>
	static int createCounter { get; set; }
	public static AudioHost CreateAudioHost(GSoundManager manager)
	{
		GameObject gameObject = new GameObject();
		gameObject.name = string.Format("AudioHost - {0}", ++createCounter);
		gameObject.transform.SetParent(manager.transform);

		AudioHost audioHost = new AudioHost();
		audioHost.go = gameObject;
		audioHost.manager = manager;
		audioHost.source = gameObject.AddComponent<AudioSource>();
		audioHost.go.SetActive(false);
		return audioHost;
	}

	public void Play(Vector3 position, AudioClip clip, bool loop, float threeD)
	{
		go.SetActive(true);
		go.transform.position = position;
		source.clip = clip;
		source.loop = loop;
		// spatialBlend 0 plays the clip as 2D; 1 plays it fully 3D at position.
		source.spatialBlend = threeD;
		source.Play();
	}

	public void Stop()
	{
		source.Stop();
		go.SetActive(false);
	}
}

public class GSoundManager : MonoBehaviour
{
	public float volume { get; private set; }
	List<AudioHost> audioHostPool = new List<AudioHost>();
	List<AudioHost> playingAudioHosts = new List<AudioHost>();

	public AudioHost Pop()
	{
		AudioHost audioHost = null;
		if (0 >= audioHostPool.Count)
		{
			audioHost = AudioHost.CreateAudioHost(this);
		}
		else
		{
			int end = audioHostPool.Count - 1;
			audioHost = audioHostPool[end];
			audioHostPool.RemoveAt(end);
		}
		playingAudioHosts.Add(audioHost);

		return audioHost;
	}

	public void Play(Vector3 position, AudioClip clip, float threeD)
	{
		if (null == clip)
		{
			return;
		}

		if (!Singleton<GApp>.instance.settingManager.hasSound)
		{
			return;
		}

		var audioHost = Pop();
		audioHost.Play(position, clip, false, threeD);

		// The host is returned after 110% of the clip length, e.g. 2.2 seconds for a 2 second
		// clip, leaving slack before Push stops the source.
		DOVirtual.DelayedCall(clip.length * 1.1f, () =>
		{
			Push(audioHost);
		});
	}

	public void Push(AudioHost audioHost)
	{
		int i = playingAudioHosts.FindIndex(innerSource => innerSource == audioHost);
		if (0 <= i)
		{
			playingAudioHosts.RemoveAt(i);
		}
		audioHost.Stop();

		audioHostPool.Add(audioHost);
	}
}
