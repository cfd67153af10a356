// Stand-in for the Unity engine: Application (data folder from GAME_DATA_DIR, log callback, LoadLevel), Time with a
// fixed step, Debug written to the console, scriptable Input, and PlayerPrefs kept in a file of the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback callback;

        public static int loadedLevel { get; internal set; }
        public static bool isLoadingLevel { get; internal set; }
        public static int targetFrameRate = -1;
        // Set by Quit(); the host stops when it sees it.
        public static bool quitRequested { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void RegisterLogCallback(LogCallback handler) { callback = handler; }
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }
        public static void LoadLevel(int index) { isLoadingLevel = true; Engine.LoadLevel(index); }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = callback;
            if (cb == null) return;
            try { cb(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in log callback: " + e); }
        }

        internal static void Reset()
        {
            callback = null;
            quitRequested = false;
            loadedLevel = 0;
            isLoadingLevel = false;
            targetFrameRate = -1;
            PlayerPrefs.Reload();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void BeginFrame(float realDelta)
        {
            frameCount++;
            // Unity's realtimeSinceStartup follows the wall clock; here it only adds up the
            // realDelta given to each frame, and deltaTime is that step times timeScale.
            realtimeSinceStartup += realDelta;
            deltaTime = realDelta * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        /// <summary>
        /// The three draw calls have empty bodies; Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(object message, LogType type)
        {
            // Log callbacks get an empty stack trace here, where Unity passes the trace of the
            // logging call.
            string text = message == null ? "Null" : message.ToString();
            Engine.Log(text, type);
            Application.Report(text, "", type);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();
        static readonly List<KeyValuePair<string, bool>> changes = new List<KeyValuePair<string, bool>>();

        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
        /// <summary>
        /// Unity reads a configured axis as a smoothed value from -1 to 1; here an axis is a button
        /// name, 1 while held and 0 otherwise, never negative.
        /// </summary>
        public static float GetAxis(string name) { return held.Contains(name) ? 1f : 0f; }
        public static bool GetKey(string name) { return held.Contains(name); }
        /// <summary>
        /// Mouse buttons arrive through SetButton under the names Mouse0, Mouse1 and so on.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return down.Contains("Mouse" + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains("Mouse" + button); }

        internal static void SetButton(string name, bool pressed)
        {
            lock (changes) changes.Add(new KeyValuePair<string, bool>(name, pressed));
        }

        // A change set between frames shows as ButtonDown/ButtonUp during the next frame.
        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            lock (changes)
            {
                foreach (var change in changes)
                {
                    if (change.Value && held.Add(change.Key)) down.Add(change.Key);
                    if (!change.Value && held.Remove(change.Key)) up.Add(change.Key);
                }
                changes.Clear();
            }
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear();
            lock (changes) changes.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string file;

        static Dictionary<string, object> Values
        {
            get
            {
                // Read once: Reload (on Engine.Reset) makes the next read take the data folder again.
                if (values != null) return values;
                file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                values = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        // Unity keeps prefs in a platform store; here each line is a type tag (i
                        // int, f float, else string), the escaped key and the escaped value, tab
                        // separated; other lines are skipped.
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Uri.UnescapeDataString(parts[1]), text = Uri.UnescapeDataString(parts[2]);
                        if (parts[0] == "i") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                        else if (parts[0] == "f") values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                        else values[key] = text;
                    }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        // Written through to the file, unless the value is already stored (some screens set theirs every frame).
        static void Set(string key, object value)
        {
            if (Values.TryGetValue(key, out object old) && old.Equals(value)) return;
            values[key] = value;
            Save();
        }

        public static void Save()
        {
            var lines = Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key)
                + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(file, lines);
        }

        internal static void Reload() { values = null; }
    }
}
