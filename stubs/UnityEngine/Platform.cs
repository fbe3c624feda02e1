// Stand-in for Unity's device and player services: Application, Screen, SystemInfo, PlayerPrefs (a file under
// persistentDataPath), Camera, AudioSource, Gizmos and the small types beside them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        English = 10,
        Japanese = 22,
        Korean = 23,
        Unknown = 42,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android here, whatever system runs it, unlike Unity, which reports the actual
            // player platform.
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// The name, identifier and version are fixed in this stub, unlike Unity, which reads them
        /// from the build's player settings.
        /// </summary>
        public static string productName
        {
            get { return "Dice"; }
        }

        public static string bundleIdentifier
        {
            get { return "com.example.dice"; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        // The folder for saved data; the environment variable PERSISTENT_DATA_PATH moves it.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName);
                return path;
            }
        }

        // The device language, from the process culture (LANG).
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "ko": return SystemLanguage.Korean;
                    case "ja": return SystemLanguage.Japanese;
                    case "zh":
                        bool traditional = culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") || culture.Name.EndsWith("MO");
                        return traditional ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                return SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address, unlike Unity, which opens it in the device's browser.
            Console.WriteLine("[URL] " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("[App] quit");
            Host.hasQuit = true;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Host.RequestLoad(name);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        static int timeout = SleepTimeout.SystemSetting;

        public static Resolution currentResolution { get; private set; } = new Resolution { width = 1080, height = 1920 };

        public static int width
        {
            get { return currentResolution.width; }
        }

        public static int height
        {
            get { return currentResolution.height; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Only prints: currentResolution, width and height keep 1080x1920, unlike Unity, which
            // changes the screen resolution.
            Console.WriteLine("[Screen] resolution " + width + "x" + height);
        }

        public static int sleepTimeout
        {
            get { return timeout; }
            set
            {
                if (timeout != value)
                    Console.WriteLine("[Screen] sleep timeout " + (value == SleepTimeout.NeverSleep ? "never sleep" : "system setting"));
                timeout = value;
            }
        }
    }

    public static class SystemInfo
    {
        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        // In megabytes.
        public static int systemMemorySize
        {
            // Gives the memory available to the .NET garbage collector, which can be less than the
            // device RAM that Unity reports.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }

    // Each change is written through to persistentDataPath/prefs.txt, one "key<TAB>value" a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
                            values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                }
                return values;
            }
        }

        static string Get(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : null;
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    // A plain pinhole projection: no rendering, only the mapping between world and screen points.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 1f;

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        float PixelsPerUnit(float depth)
        {
            float halfHeight = orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return halfHeight == 0f ? 0f : Screen.height * 0.5f / halfHeight;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float scale = PixelsPerUnit(local.z);
            return new Vector3(Screen.width * 0.5f + local.x * scale, Screen.height * 0.5f + local.y * scale, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float scale = PixelsPerUnit(position.z);
            if (scale == 0f)
                return transform.position;
            return transform.TransformPoint(new Vector3((position.x - Screen.width * 0.5f) / scale, (position.y - Screen.height * 0.5f) / scale, position.z));
        }
    }

    // No speaker: a play prints the clip's name, and nothing goes on playing that Stop would end.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float spatialBlend;
        public void Play()
        {
            Console.WriteLine("[Audio] play " + (clip == null ? "nothing" : clip.name));
        }

        public void Stop()
        {
        }
    }

    // Editor drawing: there is no scene view here, so the shapes are not drawn.
    public static class Gizmos
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, unlike Unity, whose attribute keeps it in a header field for the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }
}
