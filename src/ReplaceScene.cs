/*
 * Replaces the current scene with a named one behind a fading transition UI. Callers Build a
 * loader, set fades, content and callbacks through chained setters, and pass it to TryReplace. The
 * static instance marks a transition in progress while GoCoroutine fades in, loads an intermediate
 * scene, loads the target while reporting progress, calls onComplete, fades out, and then destroys
 * the UI and itself.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ReplaceScene : MonoBehaviour {
	public static ReplaceScene	instance { get; private set; }
	/// <summary>
	/// A transition counts as running exactly while instance is set, and GoCoroutine clears it at
	/// the end.
	/// </summary>
	public static bool 			isLoading { get { return null != instance; } }
	
	public 	string				nextSceneName { get; private set; }
	public	float 				fadeInDuration { get; private set; }
	public	float				fadeOutDuration { get; private set; }
	public 	string				content { get; private set; }

	/// <summary>
	/// The callbacks start as empty lambdas, so GoCoroutine can call them even when the caller
	/// never sets them.
	/// </summary>
	private System.Action		onComplete	= () => {};
	private	System.Action<float>onProgress	= (a) => {};

	public static ReplaceScene Build(string thatSceneName) {
		GameObject go = new GameObject();
		go.name = typeof(ReplaceScene).Name;
		go.transform.position = Vector3.zero;
		go.transform.rotation = Quaternion.identity;

		ReplaceScene replaceScene = go.AddComponent<ReplaceScene>();
		replaceScene.nextSceneName = thatSceneName;

		return replaceScene;
	}
	
	public ReplaceScene SetFadeInOutDuration(float inDuration, float outDuration) {
		fadeInDuration 	= inDuration;
		fadeOutDuration	= outDuration;
		return this;
	}

	public ReplaceScene SetContent(string content) {
		this.content = content;
		return this;
	}

	public ReplaceScene OnProgress(System.Action<float> thatOnProgress) {
		onProgress = thatOnProgress;
		return this;
	}

	public ReplaceScene OnComplete(System.Action thatOnComplete) {
		onComplete = thatOnComplete;
		return this;
	}

	private IEnumerator GoCoroutine() {
		Singleton<GApp>.instance.Initialize();

		// load replace scene UI
		// 없으면 프로그램 오류낸다.
		ResourceRequest requestRes = Resources.LoadAsync<GameObject>(GKeys.PREFAB_UIROOT_REPLACE);
		// The prefab must exist: if the asset is missing, the Instantiate call below fails.
		yield return requestRes;
		GameObject prefabReplaceUI = requestRes.asset as GameObject;
		GameObject goReplaceUI = Instantiate(prefabReplaceUI);
		// The transition UI is kept across scene loads so it can cover both loads and then fade
		// out afterwards.
		DontDestroyOnLoad(goReplaceUI);
		UIRootReplace replaceUI = goReplaceUI.GetComponent<UIRootReplace>();

		// fadeIn
		Tween tweenFadeIn = DOTween.To(replaceUI.SetFadeValue, 0.0f, 1.0f, fadeInDuration);
		yield return tweenFadeIn.WaitForCompletion();

		// load replace scene
		AsyncOperation sceneLoadingOper = Application.LoadLevelAsync(GKeys.SCENE_NAME_REPLACE);
		while (false == sceneLoadingOper.isDone) {
			yield return null;
		}

		// load next scene
		AsyncOperation nextSceneLoadingOper = Application.LoadLevelAsync(nextSceneName);
		while (false == nextSceneLoadingOper.isDone) {
			// Progress is reported once per frame until the load finishes, then forced to 1 a
			// frame later, because the reported progress may not reach 1 while loading.
			if ( onProgress != null ) {
				onProgress( nextSceneLoadingOper.progress );
			}
			yield return null;
		}

		yield return null;

		if ( onProgress != null ) {
			onProgress( 1.0f );
		}

		yield return null;

		// onComplete runs while the UI is still fully opaque, before the fade-out starts.
		if ( onComplete != null ) {
			onComplete.Invoke();
		}

		// fadeOut
		Tween tweenFadeOut = DOTween.To(replaceUI.SetFadeValue, 1.0f, 0.0f, fadeOutDuration);
		yield return tweenFadeOut.WaitForCompletion();

		NGUITools.SetActive(goReplaceUI, false);
		NGUITools.Destroy(goReplaceUI);

		// The instance is cleared before the object is destroyed, so isLoading turns false once
		// this loader is finished.
		instance = null;
		Destroy(gameObject);
	}

	public static void TryReplace(ReplaceScene loader) {
		// While a transition is running, a new request is dropped. Its GameObject is left as it is
		// and is not started.
		if ( isLoading ) return;

		DontDestroyOnLoad(loader.gameObject);
		instance = loader;
		loader.StartCoroutine(loader.GoCoroutine());
	}
}
