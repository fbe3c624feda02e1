/*
 * A setting row with a toggle. Ready fills in the localized title and content, and each toggle
 * change passes this item and its element's sid to the setting manager.
 */
using UnityEngine;

public class UISettingCheckboxItem : UISettingItem
{
	public UILabel		titleLabel;
	public UILabel  	contentLabel;
	public UIToggle 	toggle;

	public override void Ready(SettingElement thatSettingElement)
	{
		base.Ready(thatSettingElement);

		titleLabel.text = Singleton<GApp>.instance.dataManager.GetLang(thatSettingElement.title);
		contentLabel.text = Singleton<GApp>.instance.dataManager.GetLang(thatSettingElement.content);
	}

	public void OnToggleValueChanged()
	{
		Singleton<GApp>.instance.settingManager.TrySetBySettingID(settingElement.sid,this);
	}
}
