/*
 * Checks physical and tower dice by scripting the game. Each test joins semicolon-separated
 * commands, Game.Play runs them and returns the log, and splitting that log on "> screen" puts the
 * text before the first screen at index 0 and one chunk after each screen command. Open builds the
 * path from the title to a table of three d6, and Throw and BackToTitle are appended to it.
 * AssertTotalIsSumOfSettledFaces then reads each chunk taken after a throw. The last test drives
 * the result coroutine directly, one step at a time.
 */
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PhysicalDiceTests
{
    const string Menu = "UIRootPlaying/TitlePanel/MenuScrollView";
    const string Add = "UIRootPlaying/DiceMenuPanel/AddButton";
    const string Throw = "click UIRootPlaying/PlayPanel/ThrowButton;wait 5;screen;";
    const string BackToTitle = "key escape;wait 1;click UIRootPlaying/PopupPanel/PopupFrame/YesButton;wait 3;screen";

    // Turns over one settings row (2: each result, 3: sound), then opens menu item 1 (physical) or 2 (tower)
    // and adds two d6 to the one the inventory starts with.
    static string Open(int item, int settingRow)
    {
        // The second drag scrolls 100 units per item, so item 1 drags 100 and picks PhysicalDice,
        // and item 2 drags 200 and picks DiceTower. Add is held for 1.2 s rather than tapped, so
        // it adds once at once and repeats once before the release.
        return $"wait 5;drag {Menu} 0 400;wait 0.2;click {Menu}/MenuGrid/Setting;wait 1;"
            + $"click UIRootPlaying/SettingPanel/SettingScrollView/Grid/SettingCheckboxItem(Clone)[{settingRow}]/Toggle;key escape;wait 1;"
            + $"drag {Menu} 0 {100 * item};wait 0.2;click {Menu}/MenuGrid/{(1 == item ? "PhysicalDice" : "DiceTower")};wait 2;"
            + "click UIRootPlaying/PlayPanel/DiceMenuButton;wait 1;drag UIRootPlaying/DiceMenuPanel/DiceScrollView -450 0;wait 0.2;"
            + $"press {Add};wait 1.2;release {Add};key escape;wait 1;";
    }

    // Checks one screen after a throw: every die settled on a face (its HUD shows it, not "?") and the total is
    // their sum. Returns the faces.
    static string AssertTotalIsSumOfSettledFaces(string screen)
    {
        // The optional index lets the pattern match the first HUD, which has no index, as well as
        // its [1] and [2] copies; group 2 is the face text. For faces 2, 5 and 6 the total must
        // read 13, and the method returns "2,5,6", which the tower test compares across throws.
        var faces = Regex.Matches(screen, @"UIPlayDiceHUD\(Clone\)(\[\d\])?/Frame/ResultLabel: (.*)").Select(m => m.Groups[2].Value).ToList();
        Assert.Equal(3, faces.Count);
        Assert.All(faces, face => Assert.Matches("^[1-6]$", face));
        Assert.Contains("ResultFrame/ResultLabel: " + faces.Sum(int.Parse), screen);
        return string.Join(",", faces);
    }

    [Fact]
    public void PhysicalRollShowsTheSumOfTheSettledFacesWithLandingSoundsThenGoesBackToTheTitle()
    {
        string[] screens = Game.Play(Open(1, 2) + Throw + BackToTitle).Split("> screen");
        AssertTotalIsSumOfSettledFaces(screens[1]);
        // Only the log after the throw click and before the first screen counts, so a landing
        // sound must play during the throw itself.
        Assert.Contains("[Audio] play dice", screens[0].Split("ThrowButton")[1]);
        Assert.Contains("MENU_PHYSICAL_DICE: Physical Dice", screens[2]);
        Assert.DoesNotContain("PlayPanel", screens[2]);
    }

    [Fact]
    public void TowerRollShowsTheSumOfTheSettledFacesLandingDifferentlyEachThrowThenGoesBackToTheTitle()
    {
        string[] screens = Game.Play(Open(2, 2) + Throw + Throw + Throw + BackToTitle).Split("> screen");
        var throws = screens.Skip(1).Take(3).Select(AssertTotalIsSumOfSettledFaces).ToList();
        // Three identical face lists would leave one distinct value; any difference between the
        // throws passes.
        Assert.NotEqual(1, throws.Distinct().Count());
        Assert.Contains("[Audio] play dice", screens[0].Split("ThrowButton")[1]);
        Assert.Contains("MENU_DICE_TOWER: Dice Tower", screens[4]);
        Assert.DoesNotContain("PlayPanel", screens[4]);
    }

    [Fact]
    public void DiceLandSilentlyWhenSoundIsOff()
    {
        // Row 3 switches sound off; the result label still shows, so the throw finished, yet no
        // landing sound may be logged.
        string output = Game.Play(Open(1, 3) + Throw);
        Assert.Matches(@"ResultFrame/ResultLabel: \d+", output);
        Assert.DoesNotContain("[Audio] play dice", output);
    }

    [Fact]
    public void CheckResultWaitsForEveryThrownDieAndSumsTheUpperFacesLeavingOutDiceNotThrown()
    {
        var dice = Enumerable.Range(0, 3).Select(i =>
        {
            var go = new GameObject("d6");
            go.AddComponent<Rigidbody>();
            var d = go.AddComponent<Dice>();
            d.Ready(GTypes.eDiceD6, Vector3.one);
            return d;
        }).ToList();
        // Only the first two dice are marked rolling; the third stays at rest and must not count
        // toward the total.
        dice[0].Inc(DiceStatus.eRolling);
        dice[1].Inc(DiceStatus.eRolling);
        int? total = null;
        IEnumerator check = PhysicalDiceManager.CoCheckResult(dice, 0f, t => total = t);

        check.MoveNext();
        dice[0].TryCheck();
        check.MoveNext();
        // The second rolling die has not been checked yet, so the coroutine keeps waiting and the
        // callback has not run.
        Assert.Null(total);
        dice[1].transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        dice[1].TryCheck();
        check.MoveNext();
        // A 90 degree turn about z shows 3 and the untouched first die shows 1, giving 4; counting
        // the idle third die, which also shows 1, would give 5.
        Assert.Equal(1 + 3, total);
    }
}
