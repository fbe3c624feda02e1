// Shop, purchases and ads: the purchase path runs in this process (only a test's own call may make the store
// approve); the other tests run the example as a child process.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ShopTests
{
    const string Grid = "UIRootPlaying/ShopPanel/ShopScrollView/Grid/";
    const string Buy = "click " + Grid + "ShopStoreItem(Clone)/BuyButton";
    const string Video = "click " + Grid + "ShopAdsItem(Clone)/ShowButton";
    const string OpenShop = "click UIRootPlaying/TopMenuPanel/ShopButton";

    /// <summary>
    /// Captures what Program.Command prints by pointing Console.Out at a StringWriter while the
    /// commands run in this process, then puts the earlier writer back. Each call therefore returns
    /// only the log of its own commands.
    /// </summary>
    static string Run(params string[] commands)
    {
        TextWriter previous = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (string command in commands)
            Program.Command(command);
        Console.SetOut(previous);
        return output.ToString();
    }

    [Fact]
    public void UnpaidPurchaseClosesTheWallAndKeepsAdsAnApprovedOneRemovesAndSavesThem()
    {
        string data = Game.InProcess();
        // The 62 s wait leaves time after the declined purchase for the interstitial and banner
        // that the test expects to follow it.
        string output = Run("wait 5", OpenShop, "wait 1", "screen", Buy, "wait 62");
        var main = Singleton<GApp>.instance;
        GameObject wall = GameObject.Find("UIRootPlaying").GetComponent<UIRootPlaying>().wallPanel.gameObject;
        Assert.Contains("ShopStoreItem(Clone)/BuyButton/PriceLabel: $1.99", output);
        Assert.Contains("[IAP] purchase remove_ads: declined, not paid", output);
        // A declined purchase must still take the wall panel down and leave the remove-ads flag
        // unset. The ads logged after "declined" show that ads keep running.
        Assert.False(wall.activeSelf);
        Assert.False(main.settingManager.hasRemoveAds);
        Assert.Contains("[AdMob] interstitial shown", output.Substring(output.IndexOf("declined")));
        Assert.Contains("[AdMob] banner loaded", output.Substring(output.IndexOf("declined")));

        // Lets the store approve the next purchase, so the Buy below succeeds.
        UnityEngine.Purchasing.UnityPurchasing.approveNextPurchaseForTest = true;
        // Going back and reopening the shop makes the screen show the item after approval. The 130
        // s wait gives ads time to appear, and none may.
        output = Run(Buy, "wait 1", "click UIRootPlaying/TopMenuPanel/BackButton", "wait 1", OpenShop, "wait 1", "screen", "wait 130");
        Assert.Contains("[IAP] purchase remove_ads: approved", output);
        Assert.False(wall.activeSelf);
        Assert.True(main.settingManager.hasRemoveAds);
        // Approval must save the flag as 1 in the run's prefs file. It must also log an analytics
        // transaction of 1.99 USD whose id is made of hex digits and dashes.
        Assert.Contains("REMOVE_ADS\t1", File.ReadAllText(Path.Combine(data, "prefs.txt")));
        Assert.Matches(@"\[GA\] transaction [-0-9a-f]+/Store/1\.99/0/0/USD", output);
        Assert.Contains("ShopStoreItem(Clone)/BuyButton/PriceLabel: Applied", output);
        Assert.DoesNotContain("[AdMob] banner shown", output);
        Assert.DoesNotContain("[AdMob] interstitial", output);

        // A new run's store holds no receipt for it: the receipt check takes the saved flag back and the banner returns.
        output = Game.Play("wait 12", data);
        Assert.Contains("[AdMob] banner shown", output);
        Assert.Contains("REMOVE_ADS\t0", File.ReadAllText(Path.Combine(data, "prefs.txt")));
    }

    [Fact]
    public void AnInterstitialThatNeverLoadsStillAnswersItsCaller()
    {
        var ads = new GameObject("Ads").AddComponent<GAdsManager>();
        ads.Ready();
        ads.RequestInterstitial();
        // This first show uses up the one loaded interstitial.
        ads.ShowInterstitial(1f, shown => { });
        Run("wait 2");
        // Shown once, it must be loaded again before it can show again, and nothing loads it.
        bool? answer = null;
        ads.ShowInterstitial(1f, shown => answer = shown);
        Run("wait 3");
        // answer starts as null, which Assert.False rejects, so this passes only if the callback
        // ran and reported false.
        Assert.False(answer);
        UnityEngine.Object.Destroy(ads.gameObject);
    }

    static int SecondsLeft(string output)
    {
        // Takes the last mm:ss on the screen; 14:58 gives 14 * 60 + 58 = 898.
        var found = Regex.Matches(output, @"TimeLeftLabel: (\d+):(\d\d)").Last();
        return int.Parse(found.Groups[1].Value) * 60 + int.Parse(found.Groups[2].Value);
    }

    [Fact]
    public void AFinishedVideoPausesInterstitialsFifteenMinutesAddedToARunningPause()
    {
        string data = Game.NewDataFolder();
        string output = Game.Play("wait 5;" + OpenShop + ";wait 3;screen;" + Video + ";wait 1;screen", data);
        string[] screens = output.Split("> screen");
        Assert.Contains("TimeLeftLabel: 00:00", screens[1]);
        Assert.Contains("[UnityAds] rewardedVideo shown: Finished", output);
        int first = SecondsLeft(screens[2]);
        // The finished video starts a pause from zero, which reads between 14 and 15 minutes a
        // second later.
        Assert.InRange(first, 14 * 60, 15 * 60);

        // The next run: still paused, so navigating asks for no interstitial; a second video adds 15 minutes.
        output = Game.Play("wait 5;" + OpenShop + ";wait 3;screen;" + Video + ";wait 1;screen", data);
        screens = output.Split("> screen");
        Assert.DoesNotContain("[AdMob] interstitial", output);
        // Time passes between the runs, so the pause must read at most a minute less than it did
        // at the end of the first run.
        Assert.InRange(SecondsLeft(screens[1]), first - 60, first);
        // The second video adds 15 minutes to what remained, with 2 s allowed for the wait.
        Assert.InRange(SecondsLeft(screens[2]), SecondsLeft(screens[1]) + 15 * 60 - 2, SecondsLeft(screens[1]) + 15 * 60);
    }

    [Fact]
    public void TheBannerCyclesAfterTheTitleAndAnInterstitialShowsOnceAnHour()
    {
        string output = Game.Play("wait 4;wait 4;click UIRootPlaying/TitlePanel/MenuScrollView/MenuGrid/QuickDice;wait 3;"
            + OpenShop + ";wait 3;click UIRootPlaying/TopMenuPanel/BackButton;click UIRootPlaying/PlayPanel/ThrowButton;wait 61;wait 49;wait 5");
        // Chunk i follows the i-th wait. Chunks 1 and 2 follow the two 4 s waits, 3 and 4 the
        // quick dice and shop steps, 5 the 61 s wait, 6 the 49 s wait and 7 the final 5 s.
        string[] waits = output.Split("> wait");
        Assert.DoesNotContain("banner shown", waits[1]);
        Assert.Contains("[AdMob] banner shown", waits[2]);
        // Across the shop visit, going back and a throw, only one interstitial may load and show
        // in the whole run.
        Assert.Single(Regex.Matches(output, @"\[AdMob\] interstitial shown"));
        Assert.Single(Regex.Matches(output, @"\[AdMob\] interstitial loaded"));
        // During the 61 s wait the banner must be hidden, destroyed and loaded again in that
        // order. Removing \r lets the check match either line ending.
        Assert.Contains("[AdMob] banner hidden\n[AdMob] banner destroyed\n[AdMob] banner loaded", waits[5].Replace("\r", ""));
        // The reloaded banner must stay hidden through the 49 s wait and be shown by the end of
        // the next 5 s.
        Assert.DoesNotContain("banner shown", waits[6]);
        Assert.Contains("[AdMob] banner shown", waits[7]);
    }
}
