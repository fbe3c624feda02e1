using UnityEngine;

/// <summary>
/// UISettingPanel.
/// </summary>
public class UISettingPanel : MonoBehaviour
{
	void OnDisable()
	{
		if(null != Singleton<GApp>.instance.cachedPlayingStage)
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
