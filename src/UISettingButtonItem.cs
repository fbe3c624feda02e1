/*
 * A setting row. Ready fills in the localized title and content, and a tap asks the setting
 * manager to apply the setting for this element's sid.
 */
using UnityEngine;

public class UISettingButtonItem : UISettingItem
{
	public UILabel	titleLabel;
	public UILabel  contentLabel;

	public override void Ready(SettingElement thatSettingElement)
	{
		base.Ready(thatSettingElement);

		titleLabel.text = Singleton<GApp>.instance.dataManager.GetLang(thatSettingElement.title);
		contentLabel.text = Singleton<GApp>.instance.dataManager.GetLang(thatSettingElement.content);
	}

	public void OnClickMe()
	{
		Singleton<GApp>.instance.settingManager.TrySetBySettingID(settingElement.sid,this);
	}
}
