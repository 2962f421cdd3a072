// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, GUI,
// attributes and enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.UI
{
    // Present only so that `using UnityEngine.UI;` compiles; the game uses nothing from it.
    internal static class NamespaceAnchor { }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer, WP8Player, MetroPlayerX86 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Engine.DeltaTime * timeScale;
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime => Engine.DeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)Engine.time;
        public static float timeSinceLevelLoad => (float)Engine.time;
        public static float unscaledTime => (float)Engine.unscaledTime;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static int frameCount => Engine.frame;
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    /// <summary>Mouse and keys as the host drives them (Engine.Tap/Drag/PressKey); no touches.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration => Vector3.zero;
        public static int touchCount => 0;
        public static bool multiTouchEnabled { get; set; }
        public static bool touchSupported => false;
        public static Touch GetTouch(int index) => new Touch { fingerId = index, phase = TouchPhase.Canceled };
        public static bool GetMouseButton(int b) => b >= 0 && b < 3 && held[b];
        public static bool GetMouseButtonDown(int b) => b >= 0 && b < 3 && down[b];
        public static bool GetMouseButtonUp(int b) => b >= 0 && b < 3 && up[b];
        public static bool GetKey(KeyCode k) => keys.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static bool GetKeyUp(KeyCode k) => keysUp.Contains(k);
        public static bool anyKey => keys.Count > 0 || held[0] || held[1] || held[2];
        public static bool anyKeyDown => keysDown.Count > 0 || down[0] || down[1] || down[2];

        internal static void MouseDown(Vector3 p) { mousePosition = p; held[0] = down[0] = true; }
        internal static void MouseUp(Vector3 p) { mousePosition = p; held[0] = false; up[0] = true; }
        internal static void KeyDown(KeyCode k) { keys.Add(k); keysDown.Add(k); }
        internal static void KeyUp(KeyCode k) { if (keys.Remove(k)) keysUp.Add(k); }
        internal static void EndFrame() { Array.Clear(down); Array.Clear(up); keysDown.Clear(); keysUp.Clear(); }
        internal static void Reset() { EndFrame(); Array.Clear(held); keys.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        public static float dpi => 320f;
        internal static void Reset() { width = 640; height = 1136; }
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string loadedLevelName { get; set; } = "Game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static string persistentDataPath => AppContext.BaseDirectory;
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        internal static void Reset() { systemLanguage = SystemLanguage.English; loadedLevelName = "Game"; targetFrameRate = -1; }
    }

    public static class Debug
    {
        static string S(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Engine.Log.Add(S(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.Log.Add("Warning: " + S(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Engine.Log.Add("Error: " + S(message));
        public static void LogError(object message, Object context) => LogError(message);
        /// <summary>Logged and kept in Engine.Exceptions, like an exception thrown in a callback.</summary>
        public static void LogException(Exception e) => Engine.Record(e);
        public static void LogException(Exception e, Object context) => Engine.Record(e);
    }

    /// <summary>In memory; when the host sets FilePath, loaded from and saved (on every change) to that JSON file.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data = new Dictionary<string, string>();
        static string filePath;
        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                if (!string.IsNullOrEmpty(value) && File.Exists(value))
                    data = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(value)) ?? new Dictionary<string, string>();
            }
        }
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { data[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static float GetFloat(string key, float defaultValue = 0) =>
            data.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static void SetFloat(string key, float value) => SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void DeleteKey(string key) { data.Remove(key); Save(); }
        public static void DeleteAll() { data.Clear(); Save(); }
        public static void Save()
        {
            if (!string.IsNullOrEmpty(filePath))
                File.WriteAllText(filePath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }
        internal static void Reset() { data = new Dictionary<string, string>(); filePath = null; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public TextAsset(string text) { this.text = text; }
        public TextAsset() : this("") { }
        public override string ToString() => text;
    }

    /// <summary>Reads Resources/NAME.xml (or .txt) beside the running program.</summary>
    public static class Resources
    {
        public static Object Load(string name) => Load(name, typeof(TextAsset));
        public static T Load<T>(string name) where T : Object => Load(name, typeof(T)) as T;
        public static Object Load(string name, Type type)
        {
            foreach (var ext in new[] { ".xml", ".txt", ".json", ".bytes" })
            {
                var p = Path.Combine(AppContext.BaseDirectory, "Resources", name + ext);
                if (File.Exists(p)) return new TextAsset(File.ReadAllText(p)) { name = Path.GetFileName(name) };
            }
            return null;
        }
    }

    /// <summary>Immediate-mode GUI driven by the host (Engine.PressButton / SetTextArea).</summary>
    public static class GUI
    {
        internal static string pressLabel, textValue;
        internal static bool sawPressed;
        internal static int textIndex = -1, textCounter;
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        internal static void BeginFrame() => textCounter = 0;
        internal static void EndFrame() { }
        internal static void Reset() { pressLabel = textValue = null; sawPressed = false; textIndex = -1; textCounter = 0; }
        public static bool Button(Rect position, string text)
        {
            if (text != pressLabel || pressLabel == null) return false;
            sawPressed = true;
            return true;
        }
        public static string TextArea(Rect position, string text) => TextArea(position, text, -1);
        public static string TextArea(Rect position, string text, int maxLength)
        {
            if (textCounter++ != textIndex || textValue == null) return text;
            return maxLength >= 0 && textValue.Length > maxLength ? textValue.Substring(0, maxLength) : textValue;
        }
        public static string TextField(Rect position, string text) => TextArea(position, text, -1);
        public static string TextField(Rect position, string text, int maxLength) => TextArea(position, text, maxLength);
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
    }
}
