/*
 * Checks the settings panel through scripted runs. A change must be applied at once, which shows
 * in the logged resolution, the sleep timeout and the opened store link. It must also be saved to
 * the run's data folder and shown again both on reopening the panel and in a fresh run on that
 * folder. Other tests check that a language tap relabels the panel and rebuilds its list, and that
 * an unsupported device language falls back to English. The last test checks the resolution tier
 * sizes from ScreenHelper, and Size formats a tier as width x height.
 */
using System;
using Xunit;

public class SettingsTests
{
    const string Menu = "drag UIRootPlaying/TitlePanel/MenuScrollView 0 400;wait 0.2;click UIRootPlaying/TitlePanel/MenuScrollView/MenuGrid/Setting;wait 1";
    const string Open = "wait 5;" + Menu;
    const string G = "UIRootPlaying/SettingPanel/SettingScrollView/Grid/";

    static string Size(ScreenHelper.LevelType level)
    {
        ScreenHelper.ResolutionData data = ScreenHelper.Get(level);
        return data.width + "x" + data.height;
    }

    [Fact]
    public void ChangedSettingsAreAppliedSavedAndShownAgainAfterReopeningAndARestart()
    {
        ScreenHelper.Init();
        // The first launch uses the lower of the CPU and memory tiers, so the resolution logged
        // before the first screen must be that tier's size.
        var picked = (ScreenHelper.LevelType)Math.Min((int)ScreenHelper.GetCpuQuality(), (int)ScreenHelper.GetMemoryQuality());
        string data = Game.NewDataFolder();
        // The 60 px drag moves the first slider from 0.50 to 0.70, and the first checkbox turns
        // from [ ] to [x]. Checkbox [4] turns off sleeping, Slot2 picks the low resolution, and
        // the button item opens a store link. Chunk 1 holds the first screen and the logs of these
        // actions, and chunk 2 holds the reopened panel.
        string output = Game.Play(Open + ";screen;drag " + G + "SettingSliderItem(Clone)/Slider 60 0;click " + G + "SettingCheckboxItem(Clone)/Toggle;click "
            + G + "SettingCheckboxItem(Clone)[4]/Toggle;click " + G + "SettingResolutionItem(Clone)/Slot2;click " + G + "SettingButtonItem(Clone);key escape;wait 1;" + Menu + ";screen", data);
        string[] parts = output.Split("> screen");
        Assert.Contains("[Screen] resolution " + Size(picked), parts[0]);
        Assert.Contains("SettingSliderItem(Clone)/Slider: 0.50", parts[1]);
        Assert.Contains("SettingCheckboxItem(Clone)/Toggle: [ ]", parts[1]);
        Assert.Contains("[Screen] sleep timeout never sleep", parts[1]);
        // The low resolution must be applied right after the Slot2 click.
        Assert.Contains("Slot2\n[Screen] resolution 320x570", parts[1]);
        Assert.Contains("[URL] market://details?id=com.belrivan.lostdice", parts[1]);

        string restarted = Game.Play(Open + ";screen", data);
        // On restart the first screen log must show the saved low tier in place of the tier picked
        // from the device.
        Assert.StartsWith("[Screen] resolution 320x570", restarted.Substring(restarted.IndexOf("[Screen]")));
        foreach (string screen in new[] { parts[2], restarted.Split("> screen")[1] })
        {
            Assert.Contains("SettingSliderItem(Clone)/Slider: 0.70", screen);
            // The untouched second slider and checkbox [3] must keep their values, so saving
            // leaves the other rows alone.
            Assert.Contains("SettingSliderItem(Clone)[1]/Slider: 0.50", screen);
            Assert.Contains("SettingCheckboxItem(Clone)/Toggle: [x]", screen);
            Assert.Contains("SettingCheckboxItem(Clone)[3]/Toggle: [x]", screen);
            Assert.Contains("SettingCheckboxItem(Clone)[4]/Toggle: [x]", screen);
        }
    }

    [Fact]
    public void TappingJapaneseRelabelsTheScreenRebuildsTheListAndIsKeptAfterARestart()
    {
        string data = Game.NewDataFolder();
        string output = Game.Play(Open + ";click " + G + "SettingLangItem(Clone)/Slot2;wait 1;screen;key escape;wait 1;screen", data);
        string[] screens = output.Split("> screen");
        Assert.Contains("TOP_BACK: 戻る", screens[1]);
        Assert.Contains("SettingPanel/SETTING_PANEL_TITLE: 設定", screens[1]);
        Assert.Contains(G + "SettingSliderItem(Clone)/TitleLabel: 投げる力", screens[1]);
        Assert.Contains(G + "SettingLangItem(Clone)[1]/Slot1/Text: 繁體中文", screens[1]);
        Assert.DoesNotContain("Throw force", screens[1]);
        // A fourth slider would mean the old rows stayed beside the new ones instead of the list
        // being rebuilt.
        Assert.DoesNotContain("SettingSliderItem(Clone)[3]", screens[1]);
        Assert.Contains("MENU_QUICK_DICE: クイックダイス", screens[2]);

        // A fresh run on the same folder must start in Japanese.
        Assert.Contains("MENU_QUICK_DICE: クイックダイス", Game.Play("wait 5;screen", data));
    }

    [Fact]
    public void AnUnsupportedDeviceLanguageStartsInEnglish()
    {
        Assert.Contains("MENU_QUICK_DICE: Quick Dice", Game.Play("wait 5;screen", lang: "fr_FR.UTF-8"));
    }

    [Fact]
    public void ResolutionTiersStepDownByTwoThirdsFromTheScaledScreenAndRowsMapToTheirIndex()
    {
        ScreenHelper.Init();
        // 720x1280 times two thirds is 480x853.3, which is expected as 480x854. Times two thirds
        // again gives 320x569.3, expected as 320x570, so the expected heights are the next whole
        // pixel above.
        Assert.Equal("720x1280", Size(ScreenHelper.LevelType.High));
        Assert.Equal("480x854", Size(ScreenHelper.LevelType.Medium));
        Assert.Equal("320x570", Size(ScreenHelper.LevelType.Low));
        Assert.Equal(0, UISettingResolutionItem.GetResolutionIndex("eResolutionHigh"));
        Assert.Equal(1, UISettingResolutionItem.GetResolutionIndex("eResolutionMedium"));
        Assert.Equal(2, UISettingResolutionItem.GetResolutionIndex("eResolutionLow"));
        // A key that names no resolution row falls back to index 0.
        Assert.Equal(0, UISettingResolutionItem.GetResolutionIndex("eMenuShop"));
    }
}
