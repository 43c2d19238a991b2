// Stand-in for the Unity engine (UnityEngine), which can't be had here: Application, Debug, Time,
// Input, Screen, PlayerPrefs and SceneManagement. Nothing is drawn; see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>False: this is a desktop. The host may say otherwise.</summary>
        public static bool isMobilePlatform { get; set; }

        /// <summary>The folder that the setting UNITY_PERSISTENT_DATA_PATH points at.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ColorBallZ");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The browser is a device: the address is printed.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }

        internal static void Log(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (logMessageReceived != null)
                logMessageReceived(text, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(LogType.Log, message); }
        public static void LogWarning(object message) { Application.Log(LogType.Warning, message); }
        public static void LogError(object message) { Application.Log(LogType.Error, message); }
        public static void LogException(Exception exception) { Application.Log(LogType.Exception, exception); }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;

        public static float time { get { return (float)Host.time; } }
        public static float realtimeSinceStartup { get { return (float)Host.realtime; } }
        public static float timeSinceLevelLoad { get { return (float)(Host.time - Host.levelLoadTime); } }
    }

    public static class Input
    {
        /// <summary>True during the frame after the host's tap.</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
    }

    /// <summary>A phone held upright.</summary>
    public static class Screen
    {
        public static int width = 720, height = 1280;
    }

    /// <summary>Kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, int> values;

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Values()
        {
            if (loadedFrom != File)
            {
                loadedFrom = File;
                values = System.IO.File.Exists(File)
                    ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values()[key] = value; }

        public static void Save()
        {
            System.IO.File.WriteAllLines(File, Values().Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>The game has one scene, which the host registered.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(); }

        /// <summary>At the end of the frame the scene is built again.</summary>
        public static void LoadScene(int sceneBuildIndex) { Host.RequestSceneLoad(); }
    }
}
