/*
 * Stand-in for the Unity engine's platform pieces (Debug, inspector attributes, Input, KeyCode,
 * PlayerPrefs, Application, Screen), written from Unity's documented behaviour for the game
 * scripts in src/. This is not Unity's code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        // Nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    // The required component type, as Unity names it (m_Type0).
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    // The keys the game's axes and shortcuts read, with Unity's values.
    public enum KeyCode
    {
        Space = 32,
        A = 97, D = 100, Q = 113, S = 115, W = 119, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    // Keys pressed or released by the host between frames take effect at the next BeginFrame:
    // GetKeyDown/GetKeyUp are true during that one frame, the axes while the key stays held.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();        // live, as set by the host
        static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> frameHeld = new HashSet<KeyCode>();            // what this frame sees
        static HashSet<KeyCode> frameDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> frameUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return frameHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return frameDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return frameUp.Contains(key); }

        // -1, 0 or 1 from the arrow keys and WASD; both directions held cancel out.
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Axis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
                case "Vertical":
                    return Axis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
                default:
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        static float Axis(KeyCode neg1, KeyCode neg2, KeyCode pos1, KeyCode pos2)
        {
            float v = 0f;
            if (frameHeld.Contains(neg1) || frameHeld.Contains(neg2)) v -= 1f;
            if (frameHeld.Contains(pos1) || frameHeld.Contains(pos2)) v += 1f;
            return v;
        }

        // host side
        public static void PressKey(KeyCode key)
        {
            if (held.Add(key)) pendingDown.Add(key);
        }

        // host side
        public static void ReleaseKey(KeyCode key)
        {
            if (held.Remove(key)) pendingUp.Add(key);
        }

        // host side
        public static void SetMouse(Vector3 position) { mousePosition = position; }

        // host side: nothing held, no pending presses, mouse at the origin.
        public static void ResetAll()
        {
            held.Clear();
            pendingDown.Clear();
            pendingUp.Clear();
            frameHeld = new HashSet<KeyCode>();
            frameDown = new HashSet<KeyCode>();
            frameUp = new HashSet<KeyCode>();
            mousePosition = Vector3.zero;
        }

        // Called by the core at the start of each frame.
        internal static void BeginFrame()
        {
            frameHeld = new HashSet<KeyCode>(held);
            frameDown = new HashSet<KeyCode>(pendingDown);
            frameUp = new HashSet<KeyCode>(pendingUp);
            pendingDown.Clear();
            pendingUp.Clear();
        }
    }

    // Kept in "prefs.txt" under Application.persistentDataPath: one "kind<TAB>key<TAB>value" line
    // per entry (kind i or f; tab, newline and backslash escaped). Loaded on first use and again
    // whenever the data path changes; written on every change.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        static void Ensure()
        {
            string path = FilePath;
            if (path == loadedFrom) return;
            loadedFrom = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i":
                        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                        break;
                    case "f":
                        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                        break;
                }
            }
        }

        static void Write()
        {
            Ensure();
            var sb = new StringBuilder();
            foreach (var pair in values)
            {
                string kind, text;
                if (pair.Value is int i) { kind = "i"; text = i.ToString(CultureInfo.InvariantCulture); }
                else { kind = "f"; text = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture); }
                sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int k = 0; k < s.Length; k++)
            {
                char c = s[k];
                if (c == '\\' && k + 1 < s.Length)
                {
                    char n = s[++k];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            Ensure();
            return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        static void Set(string key, object value)
        {
            Ensure();
            values[key] = value;
            Write();
        }

        // A key stored with another type reads as the default.
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        public static bool HasKey(string key) { Ensure(); return values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Ensure();
            if (values.Remove(key)) Write();
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        static string dataPath;

        public static bool quitRequested = false; // host side: set by Quit()
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable; // host side settable

        // GAME_DATA_PATH if set, else ~/.local/share/GameData; the folder is created.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(env))
                    {
                        string home = Environment.GetEnvironmentVariable("HOME");
                        if (string.IsNullOrEmpty(home)) home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                        env = Path.Combine(home, ".local", "share", "GameData");
                    }
                    SetPersistentDataPath(env);
                }
                return dataPath;
            }
        }

        // host side: PlayerPrefs switches to the prefs file under the new folder on next use.
        public static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            dataPath = path;
        }

        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        public static int width = 1920;  // host side settable
        public static int height = 1080; // host side settable
    }
}
