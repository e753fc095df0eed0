// Stand-in for UnityEngine.Application, Debug, SystemInfo, PlayerPrefs and Resources on a console: settings come
// from environment variables (GAME_LANGUAGE, GAME_DATA_DIR), logs go to standard output, level loads hand over to
// the scene loaders registered with UnityEngine.Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
        Hungarian = 18,
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3,
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    /// <summary>The running player: language, platform, level loading, URLs and quitting.</summary>
    public sealed class Application
    {
        internal static int s_LoadedLevel;

        /// <summary>From GAME_LANGUAGE (English, Korean or Japanese); English when unset or unknown.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
                SystemLanguage lang;
                if (!string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out lang)) return lang;
                return SystemLanguage.English;
            }
        }

        /// <summary>The desktop player of this machine's system.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>The player's version (chosen: the stand-in has no build settings).</summary>
        public static string version
        {
            get { return "1.0"; }
        }

        /// <summary>The bundle id (chosen placeholder: the stand-in has no build settings).</summary>
        public static string bundleIdentifier
        {
            get { return "com.example.game"; }
        }

        public static string identifier
        {
            get { return bundleIdentifier; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>GAME_DATA_DIR, or "GameData" under the working directory; created on demand.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string temporaryCachePath
        {
            get { return persistentDataPath; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        /// <summary>Index of the level loaded last.</summary>
        public static int loadedLevel
        {
            get { return s_LoadedLevel; }
        }

        /// <summary>Destroys every root object not marked DontDestroyOnLoad and runs the level's scene loader (end of frame).</summary>
        public static void LoadLevel(int index)
        {
            Engine.RequestLevel(index);
        }

        /// <summary>Loads the level over a few frames; it waits at progress 0.9 while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_LevelIndex = index;
            Engine.s_AsyncOperations.Add(op);
            return op;
        }

        /// <summary>No browser here: logs the address.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>Asks the player loop to stop.</summary>
        public static void Quit()
        {
            Engine.quitRequested = true;
        }
    }

    /// <summary>Logging to standard output.</summary>
    public sealed class Debug
    {
        private static readonly object s_Lock = new object();

        public static void Log(object message)
        {
            Write(null, message);
        }

        public static void Log(object message, Object context)
        {
            Write(null, message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Engine.LogException(exception);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(null, string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error: ", string.Format(format, args));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write("Warning: ", string.Format(format, args));
        }

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                Console.WriteLine(prefix + text);
            }
        }
    }

    /// <summary>The device: this machine, a desktop.</summary>
    public sealed class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Desktop; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.VersionString; }
        }

        /// <summary>A stable id for this machine and user (hash of the machine and user names).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }

    /// <summary>The screen: no window here; a fixed 1280x720 landscape size (chosen).</summary>
    public sealed class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static float dpi
        {
            get { return 96f; }
        }

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>Key-value settings in memory; Save() writes them to PlayerPrefs.json in the data folder, read at first use.</summary>
    public sealed class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        private static void Load()
        {
            s_Values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement root = doc.RootElement;
                    JsonElement section;
                    if (root.TryGetProperty("int", out section))
                    {
                        foreach (JsonProperty p in section.EnumerateObject()) s_Values[p.Name] = p.Value.GetInt32();
                    }
                    if (root.TryGetProperty("float", out section))
                    {
                        foreach (JsonProperty p in section.EnumerateObject()) s_Values[p.Name] = p.Value.GetSingle();
                    }
                    if (root.TryGetProperty("string", out section))
                    {
                        foreach (JsonProperty p in section.EnumerateObject()) s_Values[p.Name] = p.Value.GetString();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>Writes every key to the file: {"int": {...}, "float": {...}, "string": {...}}.</summary>
        public static void Save()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    w.WriteStartObject("int");
                    foreach (var pair in Values)
                    {
                        if (pair.Value is int i) w.WriteNumber(pair.Key, i);
                    }
                    w.WriteEndObject();
                    w.WriteStartObject("float");
                    foreach (var pair in Values)
                    {
                        if (pair.Value is float f) w.WriteNumber(pair.Key, f);
                    }
                    w.WriteEndObject();
                    w.WriteStartObject("string");
                    foreach (var pair in Values)
                    {
                        if (pair.Value is string str) w.WriteString(pair.Key, str);
                    }
                    w.WriteEndObject();
                    w.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, ms.ToArray());
            }
        }
    }

    /// <summary>Assets by path: no asset files here, so Load returns a blank asset named after the path.</summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        /// <summary>A blank prefab (a GameObject outside the scene) named after the path.</summary>
        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        /// <summary>A blank asset of that type named after the path (a component comes on its own blank prefab); the same one per path.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path ?? string.Empty;
            Object loaded;
            if (s_Loaded.TryGetValue((path, systemTypeInstance), out loaded) && loaded != null) return loaded;
            string name = Path.GetFileName(path);
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
            {
                loaded = GameObject.CreateAsset(name);
            }
            else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                loaded = GameObject.CreateAsset(name).GetComponent(systemTypeInstance);
            }
            else
            {
                loaded = (Object)Activator.CreateInstance(systemTypeInstance, true);
                loaded.name = name;
            }
            s_Loaded[(path, systemTypeInstance)] = loaded;
            return loaded;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}
