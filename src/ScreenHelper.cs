/*
 * Derives three portrait-shaped fullscreen resolutions from the current display and chooses
 * quality levels from processor count and memory size. Init must run before Get or SetResolution,
 * because it fills the table those methods index by the LevelType value. Each level is about two
 * thirds of the one above it, and displays whose long side is at least 1920 are first scaled by
 * two thirds.
 */
using UnityEngine;


public class ScreenHelper
{
    public enum LevelType
    {
        High,
        Medium,
        Low,
    }

    public struct ResolutionData
    {
        public int width, height;
        public ResolutionData(int thatWidth, int thatHeight)
        {
            width = thatWidth;
            height = thatHeight;
        }
    }

    static ResolutionData[] resolutionLevels = new ResolutionData[3];
    static int level;

    public static void Init()
    {
        // levels data
        int width = Mathf.Min(Screen.currentResolution.width, Screen.currentResolution.height); // length is more bigger
        int height = Mathf.Max(Screen.currentResolution.width, Screen.currentResolution.height);

        // downscaling : 1080p or higher
        if (1920 <= height)
        {
            // @NOTE hdpi : 1080p or highier (large resolution ui compensation)
            width = Mathf.CeilToInt(width * 0.66666f);
            // Example: 1080x1920 becomes 720x1280, because ceiling rounds 719.99 and 1279.99 up.
            height = Mathf.CeilToInt(height * 0.66666f); // 1280
        }

        var highResolution = new ResolutionData(width, height);
        resolutionLevels[(int)LevelType.High] = highResolution;


        // Continuing the example, Medium is 480x854 and Low is 320x570, each rounded up.
        var mediumResolution = new ResolutionData(Mathf.CeilToInt(highResolution.width * 0.66666f), Mathf.CeilToInt(highResolution.height * 0.66666f));
        resolutionLevels[(int)LevelType.Medium] = mediumResolution;

        var lowResolution = new ResolutionData(Mathf.CeilToInt(mediumResolution.width * 0.66666f), Mathf.CeilToInt(mediumResolution.height * 0.66666f));
        resolutionLevels[(int)LevelType.Low] = lowResolution;
    }


    public static LevelType GetCpuQuality()
    {
        // One processor gives Low, two give Medium, and three or more give High.
        if (SystemInfo.processorCount <= 1) return LevelType.Low;
        if (SystemInfo.processorCount <= 2) return LevelType.Medium;

        return LevelType.High;
    }

    public static LevelType GetMemoryQuality()
    {
        // -1 if unknown
        if (SystemInfo.systemMemorySize < 700) return LevelType.Low;
        if (SystemInfo.systemMemorySize < 1500) return LevelType.Medium;

        return LevelType.High;
    }

    public static void SetResolution(ScreenHelper.LevelType levelType)
    {
        var data = Get(levelType);
        // The true argument requests fullscreen.
        Screen.SetResolution(data.width, data.height, true);
    }

    public static ResolutionData Get(ScreenHelper.LevelType levelType)
    {
        return resolutionLevels[(int)levelType];
    }
}
