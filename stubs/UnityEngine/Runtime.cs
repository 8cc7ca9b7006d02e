// Stand-in for UnityEngine's Time, Application, Debug, legacy PlayerPrefs, JsonUtility, Screen,
// Cursor, Camera, Animator and GUILayout. Values come from the Engine host; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; internal set; } = ".";
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => Engine.quitRequested = true;

        /// <summary>
        /// Writes the address to standard output instead of opening it, as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        /// <summary>
        /// Draws nothing in this stub, whereas Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Unity's own preference store, kept in memory for this run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Does nothing, because the values only live in memory, unlike Unity, which writes them to
        /// disk.
        /// </summary>
        public static void Save() { }
    }

    /// <summary>Serialises the public fields of a [Serializable] class, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        static JsonSerializerOptions Options(bool pretty) => new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty };

        /// <summary>
        /// System.Text.Json also writes public properties, and it skips private [SerializeField]
        /// fields, unlike Unity's JsonUtility, which writes public and [SerializeField] fields but
        /// no properties.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;

        /// <summary>
        /// Width and height change at once here, unlike Unity, which applies a new resolution when
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.LiveComponents<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>Orthographic: the screen's centre is the camera's position, its height 2 × orthographicSize.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / pixelHeight;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - pixelWidth / 2f) * unitsPerPixel, p.y + (position.y - pixelHeight / 2f) * unitsPerPixel, p.z + position.z);
        }
    }

    /// <summary>A store of parameters; the host's clip events stand for the animations' events.</summary>
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal List<Engine.ClipEvent> clipEvents = new List<Engine.ClipEvent>();
        public float speed = 1f;

        public void SetBool(string name, bool value) => Set(name, value);
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => Set(name, value);
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Engine.ParameterSet(this, name, true, true);
        }

        void Set(string name, object value)
        {
            bool changed = !parameters.TryGetValue(name, out var old) || !old.Equals(value);
            parameters[name] = value;
            Engine.ParameterSet(this, name, value, changed);
        }
    }

    public class GUILayoutOption { }

    /// <summary>Labels are written to standard output; a button is clicked only when the host clicked it.</summary>
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => Console.WriteLine(text);

        public static void Space(float pixels) { }

        public static void BeginArea(Rect screenRect) { }

        public static void EndArea() { }

        public static bool Button(string text, params GUILayoutOption[] options) => Engine.guiClicks.Remove(text);
    }

    public class GraphicsBuffer { }
}
