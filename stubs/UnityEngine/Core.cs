// Stand-in of the Unity engine: Time, Debug, Application, Screen, LayerMask, PlayerPrefs, Resources, scenes, yields, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static float dt, scale = 1f;
        internal static double time, fixedTime, real;
        internal static bool inFixed;

        public static float deltaTime => inFixed ? Engine.FixedStep : dt * scale;
        public static float unscaledDeltaTime => dt;
        public static float realtimeSinceStartup => (float)real;
        public static float timeScale { get { return scale; } set { scale = value; } }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output, not to Unity's player log or console window.
        /// </summary>
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // The path comes from an environment variable or a fixed local folder and is
                // created on every read, unlike Unity, which derives it from the company and
                // product names.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pillar-game");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// The URL is only logged and nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 720 by 1280, while Unity reports the real window or display size.
        /// </summary>
        internal static int width => 720;
        public static int height => 1280;
    }

    public struct LayerMask
    {
        internal static Dictionary<string, int> layers = new Dictionary<string, int>();

        /// <summary>
        /// An unknown name throws KeyNotFoundException here, while Unity returns -1.
        /// </summary>
        public static int NameToLayer(string layerName) => layers[layerName];
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> P
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                            prefs[kv.Key] = kv.Value[0] == "i" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
                                : kv.Value[0] == "f" ? float.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue) => P.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { P[key] = value; }
        public static float GetFloat(string key, float defaultValue) => P.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) { P[key] = value; }
        public static string GetString(string key, string defaultValue) => P.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { P[key] = value ?? ""; }
        public static void DeleteAll() { P.Clear(); }

        /// <summary>
        /// Only this call writes the file, while Unity also saves prefs on its own when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            var d = new Dictionary<string, string[]>();
            foreach (var kv in P)
                d[kv.Key] = kv.Value is int i ? new[] { "i", i.ToString(CultureInfo.InvariantCulture) }
                    : kv.Value is float f ? new[] { "f", f.ToString(CultureInfo.InvariantCulture) } : new[] { "s", (string)kv.Value };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
        }
    }

    public static class Resources
    {
        internal static List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static T Load<T>(string path) where T : Object
        {
            foreach (var kv in assets) if (kv.Key == path && kv.Value is T t) return t;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string pre = path.Trim('/') + "/";
            var l = new List<T>();
            foreach (var kv in assets) if (kv.Key.StartsWith(pre, StringComparison.Ordinal) && kv.Value is T t) l.Add(t);
            return l.ToArray();
        }
    }

    public class TextAsset : Object
    {
        string content;
        public TextAsset(string text) { content = text; }
        public string text => content;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
