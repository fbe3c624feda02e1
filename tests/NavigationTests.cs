/*
 * Drives the menus through the example's device commands and checks the text of each screen dump
 * to see which panels and popups are showing. The checks cover the back key at each level,
 * quitting, and the links that get opened. Two tests act inside this process instead: one queues
 * popups on the game that Game.InProcess boots once, and the other counts blur requests on a
 * camera rig built here. Dumps are split on the "> screen" marker, so index 0 holds what was
 * printed before the first dump.
 */
using UnityEngine;
using Xunit;

public class NavigationTests
{
    const string Menu = "UIRootPlaying/TitlePanel/MenuScrollView";
    const string Popup = "UIRootPlaying/PopupPanel/PopupFrame/";

    [Fact]
    public void BackReturnsFromEachPanelToTheOneBefore()
    {
        // The drag scrolls the menu so Setting can be clicked, and escape brings settings back to
        // the title. The chain quick dice, dice menu, shop is then unwound one step with the back
        // button and one step with escape.
        string[] screens = Game.Play("wait 5;drag " + Menu + " 0 400;wait 0.2;click " + Menu + "/MenuGrid/Setting;wait 1;"
            + "key escape;wait 1;screen;click " + Menu + "/MenuGrid/QuickDice;wait 1;click UIRootPlaying/PlayPanel/DiceMenuButton;"
            + "wait 1;click UIRootPlaying/TopMenuPanel/ShopButton;wait 1;screen;click UIRootPlaying/TopMenuPanel/BackButton;"
            + "wait 1;screen;key escape;wait 1;screen").Split("> screen");
        Assert.Contains("MENU_QUICK_DICE: Quick Dice", screens[1]);
        Assert.DoesNotContain("SETTING_PANEL_TITLE", screens[1]);
        Assert.Contains("ShopPanel/SHOP_PANEL_TITLE: Shop", screens[2]);
        Assert.DoesNotContain("DICE_ADD", screens[2]);
        Assert.Contains("DiceMenuPanel/AddButton/DICE_ADD: Add", screens[3]);
        Assert.DoesNotContain("SHOP_PANEL_TITLE", screens[3]);
        Assert.Contains("PlayPanel/ThrowButton/PLAY_THROW: Roll", screens[4]);
        Assert.DoesNotContain("DICE_ADD", screens[4]);
        // No popup text appears, so escape on the dice menu stepped back a panel rather than
        // asking first.
        Assert.DoesNotContain("ContentLabel:", screens[4]);
    }

    [Fact]
    public void AtTheTitleTheBackKeyAsksToQuitAndYesEndsTheProgram()
    {
        // First escape opens the quit popup and a second escape closes it. Escape then No leaves
        // it closed, another escape reopens it, and Yes ends the program.
        string output = Game.Play("wait 5;key escape;wait 1;screen;key escape;wait 1;screen;key escape;wait 1;click " + Popup
            + "NoButton;wait 1;screen;key escape;wait 1;screen;click " + Popup + "YesButton;wait 5;screen", lang: "ko_KR.UTF-8");
        string[] screens = output.Split("> screen");
        Assert.Contains("PopupFrame/ContentLabel: 게임을 종료하시겠습니까?", screens[1]);
        Assert.Contains("PopupFrame/YesButton/YesLabel: 예", screens[1]);
        Assert.Contains("PopupFrame/NoButton/NoLabel: 아니요", screens[1]);
        Assert.DoesNotContain("ConfirmButton", screens[1]);
        Assert.DoesNotContain("ContentLabel:", screens[2]); // the back key closes it
        Assert.DoesNotContain("ContentLabel:", screens[3]); // so does "no"
        Assert.Contains("PopupFrame/ContentLabel: 게임을 종료하시겠습니까?", screens[4]);
        // Five parts mean the final screen command produced no dump, because the program had
        // already quit after Yes. Its session-stop and quit lines therefore land after the fourth
        // dump.
        Assert.Equal(5, screens.Length);
        Assert.Contains("[GA] session stop", screens[4]);
        Assert.Contains("[App] quit", screens[4]);
    }

    [Fact]
    public void InAPlayModeTheBackKeyAsksBeforeGoingToTheTitle()
    {
        // Escape in quick dice opens the confirm popup over the play panel. No keeps play as it
        // was, while escape followed by Yes goes back to the title.
        string[] screens = Game.Play("wait 5;click " + Menu + "/MenuGrid/QuickDice;wait 2;key escape;wait 1;screen;click " + Popup
            + "NoButton;wait 1;screen;key escape;wait 1;click " + Popup + "YesButton;wait 2;screen").Split("> screen");
        Assert.Contains("PopupFrame/ContentLabel: Go back to the main menu?", screens[1]);
        Assert.Contains("PLAY_THROW: Roll", screens[1]);
        Assert.Contains("PLAY_THROW: Roll", screens[2]);
        Assert.DoesNotContain("ContentLabel:", screens[2]);
        Assert.Contains("MENU_QUICK_DICE: Quick Dice", screens[3]);
        Assert.DoesNotContain("PLAY_THROW", screens[3]);
        Assert.DoesNotContain("ContentLabel:", screens[3]);
    }

    [Fact]
    public void APopupAskedWhileOneIsOpenWaitsItsTurn()
    {
        // Uses the game booted once in this process, so the popups here belong to the running
        // game; each wait command advances its frames.
        Game.InProcess();
        Program.Command("wait 5");
        UIPopupPanel popups = GameObject.Find("UIRootPlaying").GetComponent<UIRootPlaying>().popupPanel;
        UIPopupBuilder exit = UIPopupBuilder.Create(GKeys.POPOP_EXIT_APP_ID), toMenu = UIPopupBuilder.Create(GKeys.POPOP_GOTO_MAIN_MENU_ID);

        // The second request comes while the first is open, so it has to wait its turn.
        popups.TryOpen(exit);
        popups.TryOpen(toMenu);
        Program.Command("wait 1");
        Assert.Equal(exit.strContent, popups.popupFrame.contentLabel.text);
        popups.popupFrame.OnClickNo(); // a double tap: two exits in one frame, the second ignored
        popups.popupFrame.OnClickNo();
        Program.Command("wait 1");
        // The one accepted No closes the exit popup, and the queued go-to-menu popup takes over
        // the same frame.
        Assert.True(popups.popupFrame.gameObject.activeInHierarchy);
        Assert.Equal(toMenu.strContent, popups.popupFrame.contentLabel.text);
        Program.Command("click " + Popup + "NoButton");
        Program.Command("wait 1");
        // Closing the last queued popup hides the whole popup panel.
        Assert.False(popups.gameObject.activeSelf);
    }

    [Fact]
    public void TheBlurStaysWhileAnyOfItsRequestsIsOpen()
    {
        var go = new GameObject("Rig");
        // Built inactive so the blur field is assigned before the rig is activated.
        go.SetActive(false);
        var rig = go.AddComponent<CameraRig>();
        rig.blur = go.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
        go.SetActive(true);

        // Blur requests are counted: two begins and one end leave one request open, so the effect
        // stays on, and only the second end turns it off.
        rig.BeginBlur();
        rig.BeginBlur();
        rig.EndBlur();
        Program.Command("wait 1");
        Assert.True(rig.blur.enabled);
        rig.EndBlur();
        Program.Command("wait 1");
        Assert.False(rig.blur.enabled);
        rig.BeginBlur();
        // Checked with no frame passing, so a begin turns the blur on at once.
        Assert.True(rig.blur.enabled);
        Object.Destroy(go);
    }

    [Fact]
    public void CreditsEmailAndRateOpenTheirUrls()
    {
        // Rate is clicked before the first dump, so its market URL sits in screens[0], and the
        // drag scrolls the menu down to Credits. Email then prints a mailto URL, and escape
        // returns from credits to the title.
        string[] screens = Game.Play("wait 5;click UIRootPlaying/TitlePanel/RateButton;drag " + Menu + " 0 500;wait 0.2;click " + Menu
            + "/MenuGrid/Credits;wait 1;screen;click UIRootPlaying/CreditsPanel/EmailButton;key escape;wait 1;screen").Split("> screen");
        Assert.Contains("[URL] market://details?id=", screens[0]);
        Assert.Contains("CreditsPanel/CREDITS_TITLE: Credits", screens[1]);
        Assert.DoesNotContain("MENU_QUICK_DICE", screens[1]);
        Assert.Contains("[URL] mailto:", screens[1]);
        Assert.Contains("MENU_CREDITS: Credits", screens[2]);
        Assert.DoesNotContain("CREDITS_TITLE", screens[2]);
    }
}
