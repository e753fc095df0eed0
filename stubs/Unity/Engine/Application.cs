// Stand-in for UnityEngine.Application, Debug, SystemInfo, PlayerPrefs and Resources on a console: settings come
// from environment variables (GAME_LANGUAGE, GAME_DATA_DIR), logs go to standard output, level loads hand over to
// the scene loaders registered with UnityEngine.Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        Japanese = 22,
        Korean = 23,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
    }

    public enum DeviceType
    {
        Desktop = 3,
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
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

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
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

        public static DeviceType deviceType
        {
            get { return DeviceType.Desktop; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.VersionString; }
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

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        /// <summary>Writes every key to the file: {"int": {...}, "string": {...}}.</summary>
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
    }
}
