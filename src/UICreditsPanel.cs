/*
 * Controls the credits panel. While it is enabled, it registers itself with the top menu, moves
 * the stage camera to its menu point and blurs it. On disable it ends the blur, and a button opens
 * a mail client through a mailto URL.
 */
using UnityEngine;

public class UICreditsPanel : MonoBehaviour {
	private void OnDisable() {
		// The app object may be gone first when the app quits.
		if ( false == Singleton<GApp>.isQuitting && null != Singleton<GApp>.instance.cachedPlayingStage ) {
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.EndBlur();
		}
	}

	void OnEnable() {
		UIRootPlaying controller = GetComponentInParent<UIRootPlaying>();
		// A UIRootPlaying parent is required, or this throws a NullReferenceException.
		controller.topMenuPanel.SetPanelObject(this.gameObject);

		if ( null != Singleton<GApp>.instance.cachedPlayingStage ) {
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.TryMoveMenuPoint();
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.BeginBlur();
		}
	}

	public void OnClickEmailBtn() {
		Application.OpenURL(string.Format("mailto:{0}", "support@dicegame.example" ) );
	}
}
