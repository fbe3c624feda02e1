using UnityEngine;

/// <summary>
/// Settings row that reports progress bar changes back to the setting manager.
/// </summary>
public class UISettingSliderItem : UISettingItem
{
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UIProgressBar progressBar;

    public override void Ready(SettingElement thatSettingElement)
    {
        // base.Ready runs first, which OnProgressBarValueChanged relies on to have settingElement
        // set.
        base.Ready(thatSettingElement);

        var main = Singleton<GApp>.instance;
        titleLabel.text = main.dataManager.GetLang(thatSettingElement.title);
        contentLabel.text = main.dataManager.GetLang(thatSettingElement.content);
    }

    /// <summary>
    /// Passes this row to the setting manager, which looks up the setting by its sid.
    /// </summary>
    public void OnProgressBarValueChanged()
    {
        var main = Singleton<GApp>.instance;
        main.settingManager.TrySetBySettingID(settingElement.sid, this);
    }
}
