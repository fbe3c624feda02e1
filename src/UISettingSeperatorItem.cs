using UnityEngine;

/// <summary>
/// Header row; it only shows a localized title and does not call base.Ready.
/// </summary>
public class UISettingSeperatorItem : UISettingItem
{
    public UILabel titleLabel;

    public override void Ready(SettingElement thatSettingElement)
    {
        var main = Singleton<GApp>.instance;
        titleLabel.text = main.dataManager.GetLang(thatSettingElement.title);
    }
}
