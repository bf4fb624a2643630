// Stand-in for Unity's Time, Input, Touch, Application and PlayerPrefs (not the real engine): time stepped by
// Host's frames, input as state the host sets, folders the host points, PlayerPrefs kept in memory and written by Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            // realtimeSinceStartup grows by each frame's dt from the host, unlike Unity, where it
            // is wall-clock time since the player started.
            realtimeSinceStartup += dt;
            frameCount++;
        }
        internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }
    }

    /// <summary>
    /// Only Began is defined here, unlike Unity's TouchPhase, which also has Moved, Stationary,
    /// Ended and Canceled.
    /// </summary>
    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>The player's input, as the host sets it (Set*): a key or button is "down" in the frame it is pressed.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Buttons = new HashSet<string>();
        static readonly List<Touch> s_Touches = new List<Touch>();

        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static bool multiTouchEnabled = true;

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_Keys.Add(key)) s_Down.Add(key);
            if (!pressed) s_Keys.Remove(key);
        }
        public static void SetAxis(string axis, float value) { s_Axes[axis] = value; }
        public static void SetButton(string button, bool pressed) { if (pressed) s_Buttons.Add(button); else s_Buttons.Remove(button); }

        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetButton(string name) { return s_Buttons.Contains(name); }
        /// <summary>
        /// An axis gives only its sign, -1, 0 or 1, and an axis that was never set gives 0. Unity
        /// passes a joystick's fractional value through and throws an ArgumentException for an axis
        /// not set up in the Input Manager.
        /// </summary>
        public static float GetAxisRaw(string name) { return s_Axes.TryGetValue(name, out var v) ? Math.Sign(v) : 0f; }
        public static bool anyKey { get { return s_Keys.Count > 0 || s_Buttons.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static void ResetInputAxes() { s_Keys.Clear(); s_Down.Clear(); s_Axes.Clear(); s_Buttons.Clear(); }

        internal static void EndFrame() { s_Down.Clear(); mouseScrollDelta = Vector2.zero; }
        internal static void Reset() { ResetInputAxes(); s_Touches.Clear(); mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; }
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static string s_Root = Path.Combine(Path.GetTempPath(), "unity-standin");

        /// <summary>Points dataPath, streamingAssetsPath, persistentDataPath and temporaryCachePath under one folder.</summary>
        public static void SetRoot(string root)
        {
            s_Root = root;
            dataPath = Path.Combine(root, "Data");
            streamingAssetsPath = Path.Combine(dataPath, "StreamingAssets");
            persistentDataPath = Path.Combine(root, "Persistent");
            temporaryCachePath = Path.Combine(root, "Cache");
            foreach (var d in new[] { dataPath, streamingAssetsPath, persistentDataPath, temporaryCachePath }) Directory.CreateDirectory(d);
            PlayerPrefs.Forget();
        }

        /// <summary>
        /// These paths can be set here and default under the temp folder, unlike Unity, where they
        /// are read-only and chosen by the platform.
        /// </summary>
        public static string dataPath { get; set; } = Path.Combine(s_Root, "Data");
        public static string streamingAssetsPath { get; set; } = Path.Combine(s_Root, "Data", "StreamingAssets");
        public static string persistentDataPath { get; set; } = Path.Combine(s_Root, "Persistent");
        public static string temporaryCachePath { get; set; } = Path.Combine(s_Root, "Cache");
        public static string productName = "Game";
        public static string companyName = "DefaultCompany";
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;

        public static event LogCallback logMessageReceived;
        static Application() { Debug.Logged += (c, s, t) => logMessageReceived?.Invoke(c, s, t); }

        /// <summary>
        /// This only raises a flag for the host, where Unity would close the player.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; }
    }

    /// <summary>Kept in memory; Save writes them to a file under persistentDataPath, which is read back on first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return s_Values;
            }
        }
        /// <summary>Drops what is in memory, so the next use reads the file again (a new start of the player).</summary>
        public static void Forget() { s_Values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue; }
        /// <summary>
        /// Only Save writes the file here, unlike Unity, which also writes PlayerPrefs when the
        /// player quits. Forget or SetRoot drop anything not yet saved.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
    }
}
