// Stand-in for the Unity engine: time, input, saved preferences, screen, cursor and the other static
// services that the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Unlike Unity, which measures each frame's real duration, every frame here lasts this
        /// fixed length.
        /// </summary>
        internal const float frameLength = 1f / 60f;
        private static float scale = 1f;

        /// <summary>A frame is 1/60 s, scaled by timeScale.</summary>
        public static float deltaTime => frameLength * scale;

        public static float time { get; internal set; }

        public static float timeScale
        {
            get => scale;
            set => scale = value;
        }

        internal static int frameCount;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>Reads what the host set through Engine; a ...Down is true only in the frame after the press.</summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, int> pressedAt = new Dictionary<string, int>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static bool GetButton(string buttonName) => pressedAt.ContainsKey("button " + buttonName);

        public static bool GetButtonDown(string buttonName) => IsDown("button " + buttonName);

        public static bool GetKeyDown(KeyCode key) => IsDown("key " + key);

        public static bool GetMouseButton(int button) => pressedAt.ContainsKey("mouse " + button);

        public static bool GetMouseButtonDown(int button) => IsDown("mouse " + button);

        /// <summary>
        /// Always empty here, while Unity lists the names of the connected controllers.
        /// </summary>
        public static string[] GetJoystickNames() => new string[0];

        private static bool IsDown(string control) => pressedAt.TryGetValue(control, out int frame) && frame == Time.frameCount;
    }

    /// <summary>An in-memory store, as on a new install.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key) => values.Remove(key);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0f;

        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetFloat(string key, float value) => values[key] = value;

        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;

        public static int height { get; internal set; } = 1080;

        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public enum CursorMode
    {
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;

        /// <summary>
        /// Does nothing here; in Unity it changes the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public static class Application
    {
        /// <summary>Ends the run: the host stops stepping frames.</summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// Does nothing here; in Unity it draws a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Physics
    {
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);
    }

    /// <summary>The project's layers: 9 is Enemy, 14 is Cutscene.</summary>
    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "UI": return 5;
                case "Enemy": return 9;
                case "Cutscene": return 14;
                default: return -1;
            }
        }
    }

    public class AsyncOperation
    {
        internal AsyncOperation()
        {
        }
    }
}
