/*
 * Builds the playing scene over several frames. It initializes the app, creates and readies the
 * stage, and caches the stage on the app. It then creates the playing UI, waits for its language
 * sync to finish, and finally shows the banner ad. Each step before the language sync gets a fresh
 * frame.
 */
using UnityEngine;
using System.Collections;

public class PlayingScene : MonoBehaviour {
	private void Start() {
		StartCoroutine(CreateSceneCoroutine());
	}

	private IEnumerator CreateSceneCoroutine() {
		Singleton<GApp>.instance.Initialize();

		// Stage
		yield return null;
		GameObject goStage = GTools.SingletonInstantiate(GKeys.PREFAB_PLAYING_STAGE);
		PlayingStage playingStage = goStage.GetComponent<PlayingStage>();

		playingStage.Ready();

		// PlayingStage 준비
		yield return null;
		// This waits one frame after Ready, so the stage is cached only after its own setup has
		// had a frame to run.
		Singleton<GApp>.instance.SetCachedPlayingStage(playingStage);

		// Play UI
		yield return null;
		GameObject goPlayingUI = GTools.SingletonInstantiate(GKeys.PREFAB_UIROOT_PLAYING);
		UIRootPlaying playingUI = goPlayingUI.GetComponent<UIRootPlaying>();
		playingUI.Ready();

		yield return null;
		yield return StartCoroutine(playingUI.SyncLanguage());

		Singleton<GApp>.instance.adsManager.ShowBandBannerAuto();
	}
}
