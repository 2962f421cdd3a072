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

    public enum RuntimePlatform { Android }
    public enum SystemLanguage
    {
        Chinese, English, French, German, Indonesian, Italian, Japanese, Korean, Polish, Portuguese, Russian,
        Spanish, Turkish, Vietnamese
    }
    public enum TextAnchor { LowerCenter }
    public enum TouchPhase { Began, Moved, Ended, Canceled }
    public enum KeyCode
    {
        Escape = 27,
        LeftShift = 304
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Engine.DeltaTime * timeScale;
        /// <summary>
        /// Always equals deltaTime, while Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Mouse and keys as the host drives them (Engine.Tap/Drag/PressKey); no touches.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Fixed at zero, and touchCount at 0, where Unity reports the device's accelerometer and
        /// touches.
        /// </summary>
        public static Vector3 acceleration => Vector3.zero;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => new Touch { fingerId = index, phase = TouchPhase.Canceled };
        public static bool GetMouseButton(int b) => b >= 0 && b < 3 && held[b];
        public static bool GetMouseButtonDown(int b) => b >= 0 && b < 3 && down[b];
        public static bool GetMouseButtonUp(int b) => b >= 0 && b < 3 && up[b];
        public static bool GetKey(KeyCode k) => keys.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);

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
        internal static void Reset() { width = 640; height = 1136; }
    }

    public static class Application
    {
        /// <summary>
        /// Always Android, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string loadedLevelName { get; set; } = "Game";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only sets a flag for the host and logs, while Unity closes the application.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// Only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        internal static void Reset() { systemLanguage = SystemLanguage.English; loadedLevelName = "Game"; targetFrameRate = -1; }
    }

    public static class Debug
    {
        static string S(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Engine.Log.Add(S(message));
        public static void LogError(object message) => Engine.Log.Add("Error: " + S(message));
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
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    /// <summary>Reads Resources/NAME.xml (or .txt) beside the running program.</summary>
    public static class Resources
    {
        /// <summary>
        /// The type argument is ignored: the first file found among four extensions, tried in
        /// order, comes back as a TextAsset, whereas Unity returns an asset of the requested type.
        /// </summary>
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
        internal static void BeginFrame() => textCounter = 0;
        internal static void EndFrame() { }
        internal static void Reset() { pressLabel = textValue = null; sawPressed = false; textIndex = -1; textCounter = 0; }
        public static bool Button(Rect position, string text)
        {
            // Nothing is drawn and position is ignored; unlike Unity, which answers a click, every
            // button whose label equals the host's pressLabel returns true.
            if (text != pressLabel || pressLabel == null) return false;
            sawPressed = true;
            return true;
        }
        public static string TextArea(Rect position, string text, int maxLength)
        {
            if (textCounter++ != textIndex || textValue == null) return text;
            return maxLength >= 0 && textValue.Length > maxLength ? textValue.Substring(0, maxLength) : textValue;
        }
        /// <summary>
        /// Empty body: Unity draws the text, this stub draws nothing.
        /// </summary>
        public static void Label(Rect position, string text) { }
    }
}
