using UnityEngine;

/// <summary>
/// UISettingPanel.
/// </summary>
public class UISettingPanel : MonoBehaviour
{
	void OnDisable()
	{
		// The app object may be gone first when the app quits.
		if(false == Singleton<GApp>.isQuitting && null != Singleton<GApp>.instance.cachedPlayingStage)
		{
			// Blur ends whenever the panel is hidden, matching BeginBlur in OnEnable.
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.EndBlur();
		}
	}

	void OnEnable()
	{
		UIRootPlaying rootPlaying = GetComponentInParent<UIRootPlaying>();
		rootPlaying.topMenuPanel.SetPanelObject(this.gameObject);

		if(null != Singleton<GApp>.instance.cachedPlayingStage)
		{
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.TryMoveMenuPoint();
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.BeginBlur();
		}
	}
}
