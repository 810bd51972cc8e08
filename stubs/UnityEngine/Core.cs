// Stand-in for the Unity engine (not Unity's code): application settings, input, math, logging and the small value types.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor,
        Android
    }

    public static class Application
    {
        /// <summary>The version of the build (the player settings' bundle version).</summary>
        public static string version { get; set; } = "1.0.0";
        /// <summary>Where PlayerPrefs and the device id are kept; the host points it at its save folder.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "save");
        /// <summary>The player platform; the editor platform is only set by a test.</summary>
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;

        /// <summary>Raised by Quit; the host stops its loop.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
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
            EngineLoop.exceptions.Add(exception);
            Console.Error.WriteLine(exception);
        }
    }

    public enum KeyCode
    {
        Return,
        KeypadEnter,
        Escape,
        Space,
        G
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>Presses a key for the next frame, as the device would.</summary>
        public static void SimulateKeyDown(KeyCode key)
        {
            queued.Add(key);
        }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(queued);
            queued.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>An int from min (inclusive) to max (exclusive); min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>A stable id of this device, made once and kept beside the saves.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device_id.txt");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    /// <summary>An orthographic camera whose world units are screen pixels.</summary>
    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }
    }

    public class Canvas : Behaviour
    {
        /// <summary>There is no layout to rebuild here.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }

    public class TextEditor
    {
        public string text = string.Empty;
        private string selection = string.Empty;

        public void SelectAll() { selection = text; }

        public void Copy() { GUIUtility.systemCopyBuffer = selection; }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }
}
