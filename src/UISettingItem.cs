using UnityEngine;

public class UISettingItem : MonoBehaviour
{
	public SettingElement	settingElement { get; private set;}

	/// <summary>
	/// Ready the specified thatSettingElement.
	/// </summary>
	/// <param name="thatSettingElement">That setting element.</param>
	public virtual void Ready(SettingElement thatSettingElement)
	{
		settingElement = thatSettingElement;
		// Storing the element must come first; the manager may read settingElement back from this
		// item.
		Singleton<GApp>.instance.settingManager.TryInitializeBySettingID(settingElement.sid, this);
	}
}
