// Stand-ins for Google Analytics v4 (each hit printed and kept), the blur image effect and uGUI's Button (fields only), and the VoxelBusters types named in usings.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public enum DebugMode { ERROR, WARNING }

    // Every hit sent, in order, for tests to read.
    public static readonly List<string> hits = new List<string>();

    public string androidTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;
    public DebugMode logLevel = DebugMode.WARNING;
    public bool UncaughtExceptionReporting;
    public bool sendLaunchEvent;
    public bool enableAdId;

    public void Ready() => Console.WriteLine("[GA] tracker " + androidTrackingCode + " ready for " + bundleIdentifier + " " + bundleVersion);
    public void StartSession() => Hit("session start");
    public void StopSession() => Hit("session stop");
    public void LogScreen(string title) => Hit("screen " + title);

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
        => Hit("event {0}/{1}/{2}/{3}", eventCategory, eventAction, eventLabel, value);

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
        => Hit("timing {0}/{1}/{2}/{3}", timingCategory, timingInterval, timingName, timingLabel);

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
        => Hit("transaction {0}/{1}/{2}/{3}/{4}/{5}", transID, affiliation, revenue, tax, shipping, currencyCode);

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
        => Hit("item {0}/{1}/{2}/{3}/{4}/{5}/{6}", transID, name, sku, category, price, quantity, currencyCode);

    /// <summary>
    /// Hits are only printed and added to hits here, while the real GoogleAnalyticsV4 plugin sends
    /// them to Google Analytics.
    /// </summary>
    private static void Hit(string format, params object[] args)
    {
        string hit = string.Format(CultureInfo.InvariantCulture, format, args);
        hits.Add(hit);
        Console.WriteLine("[GA] " + hit);
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// This stub only holds the settings and renders nothing, unlike the Standard Assets effect,
    /// which blurs the camera image.
    /// </summary>
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 3.0f;
        public int blurIterations = 2;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        private Image targetImage;

        // The Image it tints; by default the one on its own object.
        public Image image
        {
            get { return targetImage != null ? targetImage : (targetImage = GetComponent<Image>()); }
            set { targetImage = value; }
        }
    }
}

namespace VoxelBusters.NativePlugins
{
    public class Result { }
    public class BillingResult { }
    public class BillingTransaction { }
}
