/*
 * Exercises the game's managers in two ways: by running the example process and reading its
 * printed log, and by building components in this test process and stepping frames through
 * Host.Step. BootProbe is the receiver that the Booter test names by a type string, so the
 * arguments sent to it can be checked. The tests that build objects here destroy them at their
 * end, because the engine state they touch is shared across the process.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

// Receives what Booter sends by name.
public class BootProbe : MonoBehaviour
{
    public string[] received;

    public void Receive(string[] args)
    {
        received = args;
    }
}

public class HostedTests
{
    const float Frame = 1f / 30f;

    static void Run(float seconds)
    {
        // Frames of 1/30 s are added until the total reaches seconds, so Run(1.5f) takes about 45
        // steps; float rounding can add one more.
        for (float t = 0f; t < seconds; t += Frame)
            Host.Step(Frame);
    }

    [Fact]
    public void ARollReportsItsAchievementOnceThroughPlayGames()
    {
        string output = Game.Play("wait 5;click UIRootPlaying/TitlePanel/MenuScrollView/MenuGrid/QuickDice;wait 2;"
            + "click UIRootPlaying/PlayPanel/ThrowButton;wait 3;click UIRootPlaying/PlayPanel/ThrowButton;wait 3");
        Assert.Contains("[GPGS] signed in", output);
        Assert.Contains("[Audio] play click", output);
        // Single proves that the one-die achievement is reported once across both throws, while
        // the count below needs one analytics event per throw.
        Assert.Single(output.Split('\n'), l => l.StartsWith("[GPGS] achievement YOUR_ACHIEVEMENT_ID_ROLL_1_DICE"));
        Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("[GA] event ePlayQuickDice/Roll/1/")));
    }

    [Fact]
    public void AHundredOrTwoHundredDiceReportTheirScore()
    {
        // Play Games is set up and signed in inside this process so that GAchiveManager has a
        // platform to report to; reportedScores is read afterwards.
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(success => { });
        var achievements = new GameObject("Achievements").AddComponent<GAchiveManager>();

        achievements.AchieveRollingDice(100, 350);
        achievements.AchieveRollingDice(200, 700);
        // A count of 50 has no leaderboard, so its score of 175 must not appear among the reported
        // scores.
        achievements.AchieveRollingDice(50, 175);

        Assert.Contains(new KeyValuePair<string, long>(GAchiveManager.LEADERBOARD_ID_ROLL_100_DICE, 350), PlayGamesPlatform.reportedScores);
        Assert.Contains(new KeyValuePair<string, long>(GAchiveManager.LEADERBOARD_ID_ROLL_200_DICE, 700), PlayGamesPlatform.reportedScores);
        Assert.DoesNotContain(PlayGamesPlatform.reportedScores, s => s.Value == 175);
        Object.Destroy(achievements.gameObject);
    }

    [Fact]
    public void AnalyticsSendsOneQueuedHitAboutEvery1Point1Seconds()
    {
        var analytics = new GameObject("Analytics").AddComponent<GGaManager>();
        analytics.Ready();
        analytics.LogScreen("PaceA");
        analytics.LogScreen("PaceB");
        analytics.LogEvent("PaceC", "Roll", "1", 6);

        // Records the game time of each frame in which a new hit naming Pace appears. Up to 200
        // frames, about 6.7 s, are allowed for the three queued hits.
        var sentAt = new List<float>();
        for (int frame = 0; frame < 200 && sentAt.Count < 3; ++frame)
        {
            int before = GoogleAnalyticsV4.hits.Count(h => h.Contains("Pace"));
            Host.Step(Frame);
            if (GoogleAnalyticsV4.hits.Count(h => h.Contains("Pace")) > before)
                sentAt.Add(UnityEngine.Time.time);
        }

        Assert.Equal(3, sentAt.Count);
        // A 1.1 s pace measured at frame edges can come out one frame short or up to two frames
        // long, giving a range of about 1.067 to 1.167 s.
        Assert.InRange(sentAt[1] - sentAt[0], 1.1f - Frame, 1.1f + 2 * Frame);
        Assert.InRange(sentAt[2] - sentAt[1], 1.1f - Frame, 1.1f + 2 * Frame);
        Object.Destroy(analytics.gameObject);
    }

    [Fact]
    public void ShopDataKeepsPriceAndGoodsQuantityApart()
    {
        var data = new GameObject("Data").AddComponent<GDataManager>();
        data.LoadShopDataXml();

        // Single fails unless exactly one store-goods item exists. Its price of 1 and goods
        // quantity of 5 must land in separate fields.
        ShopData removeAds = data.shopItemPack.Values.Single(item => item.itemType == GTypes.eShopItemStoreGoods);
        Assert.Equal(1, removeAds.price);
        Assert.Equal(5, removeAds.goodsQty);
        Assert.Equal("remove_ads", removeAds.googleSKU);
        Assert.Contains(data.shopItemPack.Values, item => item.itemType == GTypes.eShopItemAds);
        Assert.All(data.shopItemPack.Keys, id => Assert.True(id > 0));
        Object.Destroy(data.gameObject);
    }

    [Fact]
    public void BooterAddsTheConfiguredComponentsSkipsDevOnesAndRemovesItself()
    {
        var go = new GameObject("Boot");
        // The object stays inactive while Booter is configured, so bootClasses is already filled
        // when activation starts the boot.
        go.SetActive(false);
        var booter = go.AddComponent<Booter>();
        booter.bootClasses = new[]
        {
            new BootClass { className = "BootProbe, Tests", reciver = "Receive", args = new[] { "a", "b" } },
            new BootClass { className = "GSaveManager", isOnlyDev = true },
        };

        go.SetActive(true);
        Assert.Equal(new[] { "a", "b" }, go.GetComponent<BootProbe>().received);
        Assert.Null(go.GetComponent<GSaveManager>());

        // Two frames are stepped before the check because Booter is not expected to be gone at
        // once.
        Host.Step(Frame);
        Host.Step(Frame);
        // The test compares with == null rather than using Assert.Null, since a destroyed Unity
        // object equals null through its overloaded operator even though the reference itself is
        // not null.
        Assert.True(go.GetComponent<Booter>() == null);
        Object.Destroy(go);
    }

    [Fact]
    public void DiceRenderTextureKeepsItsDieTurning()
    {
        var die = new GameObject("Die").AddComponent<Dice>();
        var turner = die.gameObject.AddComponent<DiceRenderTexture>();
        turner.targetDice = die;

        // Samples the die's rotation every 1.5 s, four times. Each neighbouring pair must differ
        // by more than 0.01 degrees, so the die keeps turning in every interval.
        var rotations = new List<Quaternion>();
        for (int i = 0; i < 4; ++i)
        {
            Run(1.5f);
            rotations.Add(die.transform.rotation);
        }

        for (int i = 1; i < rotations.Count; ++i)
            Assert.True(Quaternion.Angle(rotations[i - 1], rotations[i]) > 0.01f);
        Object.Destroy(die.gameObject);
    }
}
