// Stand-in for Unity's UnityEngine player services: Application, Screen, SystemInfo, Input, Time, Debug, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityStub;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum LogType
    {
        Error,
        Warning = 2,
        Log,
        Exception,
    }

    public static class Application
    {
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        /// <summary>
        /// Fixed to Android whatever the host is, unlike Unity, which reports the running platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.example.wordgame";
        public static NetworkReachability internetReachability => Engine.InternetReachability;

        /// <summary>
        /// Links are only recorded in OpenedUrls; nothing is opened as Unity would.
        /// </summary>
        public static void OpenURL(string url) => OpenedUrls.Add(url);
        /// <summary>
        /// Only sets QuitRequested; unlike Unity, the process keeps running.
        /// </summary>
        public static void Quit() => QuitRequested = true;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 480;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Derived from an MD5 hash of persistentDataPath, so it stays the same for one data
        /// folder; Unity reports an identifier of the device.
        /// </summary>
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath ?? ""))).ToLowerInvariant();
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    }

    public static class Time
    {
        static double scaled, unscaled;

        public static float time => (float)scaled;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static float unscaledTime => (float)unscaled;
        internal static int frameCount { get; private set; }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            deltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaled += frame;
            deltaTime = frame * timeScale;
            scaled += (double)frame * timeScale;
        }
    }

    public static class Debug
    {
        public static readonly List<(LogType type, string message)> Entries = new List<(LogType, string)>();
        public static int ErrorCount { get; internal set; }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            lock (Entries)
            {
                Entries.Add((type, text));
                if (type == LogType.Error || type == LogType.Exception)
                    ErrorCount++;
            }
            Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath))
                return;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
            foreach (JsonProperty section in doc.RootElement.EnumerateObject())
            {
                foreach (JsonProperty p in section.Value.EnumerateObject())
                {
                    values[p.Name] = section.Name switch
                    {
                        "int" => p.Value.GetInt32(),
                        "float" => p.Value.GetSingle(),
                        _ => (object)p.Value.GetString(),
                    };
                }
            }
        }

        /// <summary>
        /// Values reach disk only here, as playerprefs.json; Unity also writes PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Dictionary<string, Dictionary<string, object>> sections = new Dictionary<string, Dictionary<string, object>>
            {
                ["int"] = new Dictionary<string, object>(),
                ["float"] = new Dictionary<string, object>(),
                ["string"] = new Dictionary<string, object>(),
            };
            foreach (KeyValuePair<string, object> kv in values)
                sections[kv.Value is int ? "int" : kv.Value is float ? "float" : "string"][kv.Key] = kv.Value;
            Directory.CreateDirectory(Application.persistentDataPath);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, FilePath, true);
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value ?? "";
    }
}
