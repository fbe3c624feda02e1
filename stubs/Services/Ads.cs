// Stand-in for Unity Ads (UnityEngine.Advertisements) and AdMob (GoogleMobileAds.Api): ads load and show at once and print what they show.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // The result every video reports; a test may choose another.
        public static ShowResult resultForTest = ShowResult.Finished;

        // Videos load at once here, so one is always ready.
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = resultForTest;
            Console.WriteLine("[UnityAds] " + placementId + " shown: " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) => Console.WriteLine("[AdMob] banner loaded: " + adUnitId);
        public void Show() => Console.WriteLine("[AdMob] banner shown");
        public void Hide() => Console.WriteLine("[AdMob] banner hidden");
        public void Destroy() => Console.WriteLine("[AdMob] banner destroyed");
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("[AdMob] interstitial loaded: " + adUnitId);
        }

        public bool IsLoaded() => loaded;

        // An interstitial shows once; it must be loaded again before the next show.
        public void Show()
        {
            Console.WriteLine(loaded ? "[AdMob] interstitial shown" : "[AdMob] interstitial not loaded");
            loaded = false;
        }

        public void Destroy()
        {
            loaded = false;
            Console.WriteLine("[AdMob] interstitial destroyed");
        }
    }
}
