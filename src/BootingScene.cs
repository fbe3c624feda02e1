/*
 * Runs the app's first boot sequence. It shows the booting UI, initializes the app one frame
 * later, and after a 0.1 second delay starts replacing the scene with the playing scene with no
 * fades. The booting UI is ended only once that load has completed and the booting UI has stopped
 * playing.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BootingScene : MonoBehaviour {
	private void Start() {
		// The coroutine is started on the GApp instance instead of this component, which belongs
		// to the scene being replaced.
		Singleton<GApp>.instance.StartCoroutine(BootCoroutine());
	}

	static private IEnumerator BootCoroutine() {
		GameObject go = GTools.SingletonInstantiate(GKeys.PREFAB_UIROOT_BOOTING);
		var bootingUI = go.GetComponent<UIRootBooting>();
		bootingUI.Begin();

		yield return null;

		Singleton<GApp>.instance.Initialize();
		var isLoaded = false;
		DOVirtual.DelayedCall(0.1f, () => {
			var replaceScene = ReplaceScene.Build(GKeys.SCENE_NAME_PLAYING);
			replaceScene.SetFadeInOutDuration(0.0f, 0.0f);
			replaceScene.OnComplete(() => {
				isLoaded = true;
			});
			ReplaceScene.TryReplace(replaceScene);
		});

		// Both conditions must clear, so a fast load still waits for the booting UI and a long
		// booting UI still waits for the load.
		while (!isLoaded || bootingUI.IsPlaying()) {
			yield return null;
		}

		bootingUI.End();
	}
}
