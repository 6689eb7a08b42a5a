// Stand-in for Unity's UnityEngine.Application, Time, Screen, PlayerPrefs, Debug and Resources: only the members this project calls (not Unity's code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }

        public static bool isPlaying
        {
            // Always true here, unlike Unity, where it is false in the Editor outside Play mode.
            get { return true; }
        }

        public static bool isEditor
        {
            get { return Host.IsEditor; }
        }

        public static RuntimePlatform platform
        {
            get { return Host.Platform; }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Host.PersistentDataPath);
                return Host.PersistentDataPath;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Host.StreamingAssetsPath; }
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            backgroundLoadingPriority = ThreadPriority.Normal;
        }

        // at the end of the frame
        public static void LoadLevel(string name)
        {
            Host.QueueLoad(name, false, null);
        }

        // done at the end of this frame
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation operation = new AsyncOperation();
            Host.QueueLoad(levelName, false, operation);
            return operation;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation operation = new AsyncOperation();
            Host.QueueLoad(levelName, true, operation);
            return operation;
        }

        public static float GetStreamProgressForLevel(string levelName)
        {
            return Host.SceneIndex(levelName) >= 0 ? 1f : 0f;
        }

        public static void Quit()
        {
            Host.SendQuit();
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL, unlike Unity, which hands it to the platform to open, as in a
            // browser.
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Time
    {
        internal static double timeValue;
        internal static double levelTimeValue;
        internal static float fixedAccumulator;

        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; }
        public static float fixedDeltaTime { get; set; }
        public static int frameCount { get; private set; }

        public static float time
        {
            get { return (float)timeValue; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)levelTimeValue; }
            internal set { levelTimeValue = value; }
        }

        internal static void Reset()
        {
            timeValue = 0;
            levelTimeValue = 0;
            fixedAccumulator = 0f;
            deltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }

        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            deltaTime = seconds * timeScale;
            timeValue += deltaTime;
            levelTimeValue += deltaTime;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static float dpi { get; internal set; }

        internal static void Reset()
        {
            // Fixed values here, unlike Unity, which reports the real screen's size and dpi.
            width = 800;
            height = 480;
            dpi = 160f;
        }
    }

    // Kept in a file under persistentDataPath, ints and strings apart: loaded on first use, saved on each Set.
    public static class PlayerPrefs
    {
        private class Saved
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Saved saved;

        private static string FilePath
        {
            get { return Path.Combine(Host.PersistentDataPath, "PlayerPrefs.json"); }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values.Ints[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values.Strings[key] = value ?? "";
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.Ints.ContainsKey(key) || Values.Strings.ContainsKey(key);
        }

        private static Saved Values
        {
            get
            {
                if (saved == null)
                {
                    saved = File.Exists(FilePath) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(FilePath)) : new Saved();
                }
                return saved;
            }
        }

        private static void Save()
        {
            Directory.CreateDirectory(Host.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }

        internal static void Reset()
        {
            saved = null;
        }

        internal static void Clear()
        {
            saved = null;
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }
    }

    // One line each on the console, kept in Host.Log.
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        /// <summary>
        /// The context object is ignored here, unlike Unity, which links the message to that object
        /// in the Editor console.
        /// </summary>
        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        private static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " | ");
            Host.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing and is done at once here, unlike Unity, which frees unused assets
            // over later frames.
            AsyncOperation operation = new AsyncOperation();
            operation.done = true;
            return operation;
        }
    }
}
