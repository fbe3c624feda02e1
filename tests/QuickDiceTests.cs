/*
 * Covers quick dice through the same scripted game log as the other suites, plus two direct checks
 * on die objects. QuickDiceWith goes from the title through settings to the quick dice table,
 * making the given checkbox taps on the way. Huds and Total then turn a screen chunk into face
 * values and the shown total. One play test reuses a data folder across two runs to check that
 * dice set in the picker survive a restart.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class QuickDiceTests
{
    const string Menu = "UIRootPlaying/TitlePanel/MenuScrollView";
    const string Checkbox = "UIRootPlaying/SettingPanel/SettingScrollView/Grid/SettingCheckboxItem(Clone)";
    const string Play = "UIRootPlaying/PlayPanel/";
    const string Picker = "UIRootPlaying/DiceMenuPanel/";

    /// <summary>
    /// Shake taps the first checkbox row, which is written without an index; EachResult taps row
    /// [2].
    /// </summary>
    const string EachResult = "click " + Checkbox + "[2]/Toggle;", Shake = "click " + Checkbox + "/Toggle;";

    // From the title: the settings (item 4), where the given checkboxes are tapped, back, then quick dice (item 0).
    static string QuickDiceWith(string checkboxes)
    {
        return "wait 5;drag " + Menu + " 0 400;wait 0.2;click " + Menu + "/MenuGrid/Setting;wait 2;" + checkboxes
            + "key escape;wait 2;click " + Menu + "/MenuGrid/QuickDice;wait 2;";
    }

    static int[] Huds(string screen)
    {
        // An unsettled HUD shows "?", which is mapped to -1, so a rolling screen with two dice
        // reads as { -1, -1 }.
        return Regex.Matches(screen, @"UIPlayDiceHUD\(Clone\)(\[\d\])?/Frame/ResultLabel: (\S+)")
            .Select(m => m.Groups[2].Value == "?" ? -1 : int.Parse(m.Groups[2].Value)).ToArray();
    }

    static int Total(string screen)
    {
        // When no result label is present the match is empty and int.Parse throws, so this is
        // called only on settled screens.
        return int.Parse(Regex.Match(screen, Play + @"ResultFrame/ResultLabel: (\d+)").Groups[1].Value);
    }

    [Fact]
    public void ThrowAndShakeShowTheSumOfTheFacesReadAndBackReleasesTheDice()
    {
        // The -1050 drag picks the kind whose face the test bounds by 20, and one of it is added
        // beside the starting d6. Screens 1 and 3 come 0.3 s after a throw or 0.7 s after a shake,
        // while the dice still roll. Screens 2, 4 and 5 come after the dice settle, 6 is the leave
        // prompt, and 7 is the title after Yes.
        string output = Game.Play(QuickDiceWith(EachResult + Shake)
            + "click " + Play + "DiceMenuButton;wait 1;drag " + Picker + "DiceScrollView -1050 0;wait 1;click " + Picker + "AddButton;key escape;wait 1;"
            + "click " + Play + "ThrowButton;wait 0.3;screen;wait 2;screen;shake;wait 0.7;screen;wait 2;screen;shake 0.5;wait 0.5;screen;"
            + "key escape;wait 1;screen;click UIRootPlaying/PopupPanel/PopupFrame/YesButton;wait 3;screen");
        string[] screens = output.Split("> screen");
        foreach (int rolling in new[] { 1, 3 })
        {
            Assert.Equal(new[] { -1, -1 }, Huds(screens[rolling]));
            Assert.DoesNotContain("ResultFrame", screens[rolling]);
        }
        // Screen 5: a half-second shake rolls once, at its start, so its 0.8 s roll has ended.
        foreach (int rolled in new[] { 2, 4, 5 })
        {
            int[] faces = Huds(screens[rolled]);
            Assert.InRange(faces[0], 1, 6);
            Assert.InRange(faces[1], 1, 20);
            Assert.Equal(faces.Sum(), Total(screens[rolled]));
            // Every settled roll must also log an analytics event carrying the dice count, 2, and
            // the sum; faces 3 and 6, for example, give ePlayQuickDice/Roll/2/9.
            Assert.Contains("[GA] event ePlayQuickDice/Roll/2/" + faces.Sum(), output);
        }
        Assert.Contains("ContentLabel: Go back to the main menu?", screens[6]);
        Assert.Contains("MENU_QUICK_DICE: Quick Dice", screens[7]);
        Assert.DoesNotContain("PlayPanel", screens[7]);
    }

    [Fact]
    public void ThePickerAddsAndRemovesDiceOnTheStageAndARestartKeepsThem()
    {
        string folder = Game.NewDataFolder();
        // Screen 1 opens the picker on kind 1/10 with none owned. Screen 2 is kind 4/10 after one
        // tap, and screen 3 is further along after a 2 s hold of Add. Screen 4 follows a 3 s hold
        // of Sub and one Add tap, and screen 5 follows a throw.
        string output = Game.Play(QuickDiceWith(EachResult) + "click " + Play + "DiceMenuButton;wait 1;screen;"
            + "drag " + Picker + "DiceScrollView -450 0;wait 1;click " + Picker + "AddButton;wait 0.5;screen;"
            + "drag " + Picker + "DiceScrollView -600 0;wait 1;press " + Picker + "AddButton;wait 2;release " + Picker + "AddButton;screen;"
            + "press " + Picker + "SubButton;wait 3;release " + Picker + "SubButton;click " + Picker + "AddButton;wait 0.5;screen;"
            + "key escape;wait 1;click " + Play + "ThrowButton;wait 2;screen", folder, "ko_KR.UTF-8");
        string[] screens = output.Split("> screen");
        Assert.Contains("TopHud/KindLabel: 1/10", screens[1]);
        Assert.Contains("TopHud/NameLabel: 동전", screens[1]);
        Assert.Contains("TopHud/QtyLabel: x 0", screens[1]);
        Assert.Contains("TopHud/KindLabel: 4/10", screens[2]);
        Assert.Contains("TopHud/QtyLabel: x 2", screens[2]);
        Assert.Contains("TopHud/NameLabel: D20", screens[3]);
        // Held for 2 s: one at once, one after 1 s, then ever faster (a steady 1 s repeat would give 2 or 3).
        Assert.True(int.Parse(Regex.Match(screens[3], @"QtyLabel: x (\d+)").Groups[1].Value) > 10);
        // Sub held for 3 s must bring the D20 count down to zero and stop there, since one Add tap
        // afterwards reads x 1.
        Assert.Contains("TopHud/QtyLabel: x 1", screens[4]);
        // Two d6 and one D20 give three HUDs.
        Assert.Equal(3, Huds(screens[5]).Length);

        // A second run on the same folder skips settings. The throw still shows three dice, and
        // the picker still holds x 2 and x 1 for the same two kinds.
        output = Game.Play("wait 5;click " + Menu + "/MenuGrid/QuickDice;wait 2;click " + Play + "ThrowButton;wait 2;screen;"
            + "click " + Play + "DiceMenuButton;wait 1;drag " + Picker + "DiceScrollView -450 0;wait 1;screen;"
            + "drag " + Picker + "DiceScrollView -600 0;wait 1;screen", folder, "ko_KR.UTF-8");
        screens = output.Split("> screen");
        Assert.Equal(3, Huds(screens[1]).Length);
        Assert.Contains("TopHud/QtyLabel: x 2", screens[2]);
        Assert.Contains("TopHud/QtyLabel: x 1", screens[3]);
    }

    [Fact]
    public void TheD6ReadsTheFaceThatUnityEulerAnglesTurnUp()
    {
        var dice = new GameObject("d6").AddComponent<Dice>();
        DiceChecker checker = DiceChecker.Create(GTypes.eDiceD6);
        // Ready ties the checker to the die, and WhichIsUp reads the die's current rotation. Each
        // case therefore sets the rotation and reads it at once, without a physics step.
        checker.Ready(dice);
        // Unity applies z, then x, then y; a turn about y keeps the upper face.
        var cases = new[] { (0f, 0f, 0f, 1), (90f, 0f, 0f, 2), (0f, 0f, 90f, 3), (0f, 0f, -90f, 4), (-90f, 0f, 0f, 5),
            (180f, 0f, 0f, 6), (90f, 0f, 90f, 2), (90f, 90f, 0f, 2), (0f, 90f, 90f, 3), (180f, 45f, 0f, 6) };
        foreach (var (x, y, z, up) in cases)
        {
            dice.transform.rotation = Quaternion.Euler(x, y, z);
            Assert.Equal(up, checker.WhichIsUp());
        }
    }

    [Fact]
    public void ADieOfATypeWithNoCheckerIsStillSetUpAndReadsZero()
    {
        var dice = new GameObject("die").AddComponent<Dice>();
        dice.gameObject.AddComponent<Rigidbody>();
        dice.Ready(GTypes.eUnkown, Vector3.one);
        // The Rigidbody is added before Ready, and Ready still sets its angular speed cap to 20
        // when the type has no checker; reading the die then yields 0 instead of a face.
        Assert.Equal(20f, dice.r.maxAngularVelocity);
        Assert.Equal(0, dice.TryCheck());
        Object.Destroy(dice.gameObject);
    }
}
