// Stand-in for the game engine's (UnityEngine) services: clocks, keyboard, application, log,
// random numbers, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Clocks that advance by the host's frame step, not by the wall clock.
    /// </summary>
    public static class Time
    {
        public static float realtimeSinceStartup { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            realtimeSinceStartup = unscaledDeltaTime = time = deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        Escape,
        K,
    }

    public static class Input
    {
        /// <summary>
        /// True during the one frame for which the host pressed the key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return EngineLoop.keysDown.Contains(key);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The data folder; the example host and the tests may point it elsewhere.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "football");

        /// <summary>
        /// Loads the scene at the end of this frame.
        /// </summary>
        public static void LoadLevelAsync(string sceneName)
        {
            EngineLoop.sceneToLoad = sceneName;
        }

        public static void Quit()
        {
            EngineLoop.hasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    public static class Random
    {
        /// <summary>
        /// An integer from min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return System.Random.Shared.Next(min, max);
        }
    }

    /// <summary>
    /// Keeps every value in PlayerPrefs.json in the data folder, written on each change, so values
    /// outlive a run. Pointing the data folder elsewhere switches to that folder's file.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string filePath;
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> GetValues()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (path != filePath)
            {
                filePath = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
            return values;
        }

        public static bool HasKey(string key)
        {
            return GetValues().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return GetValues().TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            GetValues()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(filePath, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>
    /// Reads Resources/&lt;path&gt;.txt beside the program as a TextAsset; null where there is none.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
