// Stand-in for the game engine: time, input, screen, application settings, logging, resources
// and the orthographic camera. The host side (Host) sets what a device would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.time; }
        }

        public static float deltaTime
        {
            get { return Engine.deltaTime; }
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3];
        internal static Vector3 pointer;
        internal static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition
        {
            get { return pointer; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return mouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseDown[button];
        }

        internal static void EndFrame()
        {
            down.Clear();
            Array.Clear(mouseDown, 0, 3);
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            Array.Clear(mouseHeld, 0, 3);
            pointer = Vector3.zero;
            currentTouches = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 unless the host side changes these fields; Unity reports the real
        /// window or display size.
        /// </summary>
        internal static int screenWidth = 1920, screenHeight = 1080;

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        internal static string persistentPath, dataFolder;
        internal static SystemLanguage language = SystemLanguage.English;
        internal static string bundleIdentifier = "com.example.game";
        internal static readonly List<string> openedUrls = new List<string>();

        public static string persistentDataPath
        {
            get { return persistentPath; }
        }

        public static string dataPath
        {
            get { return dataFolder; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return language; }
        }

        public static string identifier
        {
            get { return bundleIdentifier; }
        }

        public static void OpenURL(string url)
        {
            // Only records and logs the URL; nothing is opened, whereas Unity passes the URL to
            // the system to open.
            openedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        internal static readonly List<string> logs = new List<string>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static bool echo = true;

        static void Write(string line)
        {
            logs.Add(line);
            if (echo) Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            exceptions.Add(exception);
            Write("Exception: " + exception);
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetString(string key, string value)
        {
            // Held in memory for the run only and never written out; Unity keeps PlayerPrefs in
            // persistent storage.
            values[key] = value;
        }
    }

    public static class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static T Load<T>(string path) where T : Object
        {
            foreach (var a in assets)
                if (a.Key == path && a.Value is T t) return t;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach (var a in assets)
                if ((a.Key == path || a.Key.StartsWith(path.TrimEnd('/') + "/")) && a.Value is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public static class Handheld
    {
        internal static int vibrations;

        public static void Vibrate()
        {
            // Only counts the calls; Unity vibrates the device.
            vibrations++;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only constructs the object; Unity's CreateInstance also calls Awake and OnEnable on
            // the new instance.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    /// <summary>
    /// Orthographic camera looking along +z, without rotation.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                p.y + (position.y / Screen.height * 2 - 1) * orthographicSize, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(((position.x - p.x) / (orthographicSize * aspect) + 1) * 0.5f * Screen.width,
                ((position.y - p.y) / orthographicSize + 1) * 0.5f * Screen.height, position.z - p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }
    }
}
