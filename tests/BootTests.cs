/*
 * Checks that GTypeManager.StringToEnum maps enum names to GTypes values, giving eUnkown for
 * empty, null or unknown text. It also runs the example in a child process to see the splash give
 * way to the title menu, with the menu text in the device language.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void StringToEnumResolvesMenuAndShopNamesAndGivesUnknownOtherwise()
    {
        Assert.Equal(GTypes.eMenuQuickDice, GTypeManager.StringToEnum("eMenuQuickDice"));
        Assert.Equal(GTypes.eShopItemStoreGoods, GTypeManager.StringToEnum("eShopItemStoreGoods"));
        Assert.Equal(GTypes.eResolutionLow, GTypeManager.StringToEnum("eResolutionLow"));
        Assert.Equal(GTypes.eUnkown, GTypeManager.StringToEnum(""));
        Assert.Equal(GTypes.eUnkown, GTypeManager.StringToEnum(null));
        Assert.Equal(GTypes.eUnkown, GTypeManager.StringToEnum("eMenuNothing"));
    }

    [Fact]
    public void BootsThroughTheSplashToTheTitleMenuWithTheBanner()
    {
        string output = Game.Play("wait 2;screen;wait 8;screen");
        // Splitting on each "> screen" marker leaves the output before the first dump at index 0.
        // So screens[1] is the dump after 2 seconds, still on the splash, and screens[2] is the
        // one after 10 seconds, on the title.
        string[] screens = output.Split("> screen");
        Assert.Contains("UIRootBooting/Label0: Dice", screens[1]);
        Assert.DoesNotContain("UIRootBooting", screens[2]);
        Assert.Contains("MenuGrid/QuickDice/MENU_QUICK_DICE: Quick Dice", screens[2]);
        Assert.Contains("MenuGrid/Credits/MENU_CREDITS: Credits", screens[2]);
        Assert.Contains("[AdMob] banner shown", output);
    }

    [Fact]
    public void TheTitleFollowsTheDeviceLanguage()
    {
        string output = Game.Play("wait 4;screen", lang: "ko_KR.UTF-8");
        Assert.Contains("MENU_QUICK_DICE: 빠른 주사위", output);
    }
}
