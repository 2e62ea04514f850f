// Stand-in for Unity's runtime state: Time, Screen, Input, Application, Debug, Resources and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values that the host can change, whereas Unity reads them from the
        /// device.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static float dpi = 400f;
    }

    public enum TouchPhase { Began, Ended }
    public enum KeyCode { UpArrow, W }
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input state the host sets: whether button 0 is held, the pointer, tilt and keys.</summary>
    public static class Input
    {
        public static bool mouseHeld;
        public static Vector3 mousePosition;
        public static Vector3 acceleration;
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool wasHeld, down, up;

        internal static void NextFrame()
        {
            down = mouseHeld && !wasHeld;
            up = !mouseHeld && wasHeld;
            wasHeld = mouseHeld;
        }

        internal static void Reset()
        {
            mouseHeld = wasHeld = down = up = false;
            mousePosition = acceleration = Vector3.zero;
            keys.Clear();
        }

        /// <summary>
        /// Only button 0 is tracked, whereas Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor;
        public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-data");

        static Application() { Directory.CreateDirectory(persistentDataPath); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Resources
    {
        static readonly AudioClip blank = new AudioClip();

        public static Object Load(string path)
        {
            Object asset = Engine.Asset(path) ?? UnityEditor.AssetDatabase.Load(path);
            // A missing music or sound clip gives an empty AudioClip here, where Unity's
            // Resources.Load returns null.
            if (asset == null && (path.StartsWith("Music/") || path.StartsWith("Sound/"))) return blank;
            return asset;
        }

        public static Object Load(string path, Type type)
        {
            Object asset = Load(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
