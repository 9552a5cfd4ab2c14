// Stand-in for the game engine: the host side, what the engine's player and the device do.
// The example and the tests drive the program through it: frames, pointer, keys, touches,
// screen, paths, language, scenes, resources and prefabs, and a reset between runs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static string resetFolder;

        /// <summary>
        /// Forgets every object, scene, resource, setting and input; time starts again at 0.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
            Input.Reset();
            SceneManager.ClearHandlers();
            Screen.screenWidth = 1920;
            Screen.screenHeight = 1080;
            Screen.sleepTimeout = 0;
            // Each run gets a folder of its own; the one the last reset made goes.
            if (resetFolder != null && Directory.Exists(resetFolder)) Directory.Delete(resetFolder, true);
            resetFolder = Application.persistentPath = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentPath);
            Application.dataFolder = Path.Combine(Application.persistentPath, "Data");
            Application.language = SystemLanguage.English;
            Application.openedUrls.Clear();
            Debug.logs.Clear();
            Debug.exceptions.Clear();
            PlayerPrefs.values.Clear();
            Resources.assets.Clear();
            Handheld.vibrations = 0;
            AnalyticsEvent.events.Clear();
            Random.InitState(0);
        }

        /// <summary>
        /// Runs one frame of dt seconds.
        /// </summary>
        public static void Step(float dt = 1f / 60f)
        {
            Engine.Step(dt);
        }

        /// <summary>
        /// Runs frames of dt seconds until the given time has passed.
        /// </summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            var end = Engine.time + seconds - 1e-6;
            while (Engine.time < end)
                Engine.Step(dt);
        }

        /// <summary>
        /// Registers what a scene holds: build creates its objects; they get Awake/OnEnable once it
        /// returns, as a loaded scene's objects do.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            Engine.sceneBuilders[name] = build;
        }

        /// <summary>
        /// Registers a scene and loads it as the single active scene, as the engine does with its
        /// first scene.
        /// </summary>
        public static void LoadScene(string name, Action build)
        {
            RegisterScene(name, build);
            SceneManager.LoadScene(name);
        }

        /// <summary>
        /// An object held outside the scene, to instantiate from: build fills it; nothing it holds
        /// gets messages.
        /// </summary>
        public static GameObject Prefab(string name, Action<GameObject> build = null, params Type[] components)
        {
            Engine.assetMode++;
            try
            {
                var go = new GameObject(name, components);
                if (build != null) build(go);
                return go;
            }
            finally
            {
                Engine.assetMode--;
            }
        }

        public static void AddResource(string path, Object asset)
        {
            Resources.assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static string PersistentDataPath
        {
            get { return Application.persistentPath; }
            set
            {
                Application.persistentPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static SystemLanguage SystemLanguage
        {
            get { return Application.language; }
            set { Application.language = value; }
        }

        #region Input
        public static void Pointer(Vector2 position)
        {
            Input.pointer = position;
        }

        public static void MouseDown(int button = 0)
        {
            if (!Input.mouseHeld[button]) Input.mouseDown[button] = true;
            Input.mouseHeld[button] = true;
        }

        public static void MouseUp(int button = 0)
        {
            Input.mouseHeld[button] = false;
        }

        public static void KeyDown(KeyCode key)
        {
            if (Input.held.Add(key)) Input.down.Add(key);
        }

        public static void KeyUp(KeyCode key)
        {
            Input.held.Remove(key);
        }

        public static void Touches(params Touch[] touches)
        {
            Input.currentTouches = touches;
        }
        #endregion

        #region What the program did
        /// <summary>
        /// Every line logged through Debug, in order.
        /// </summary>
        public static IReadOnlyList<string> Log
        {
            get { return Debug.logs; }
        }

        /// <summary>
        /// Exceptions thrown by messages and coroutines (the engine logs them and goes on).
        /// </summary>
        public static IReadOnlyList<Exception> Exceptions
        {
            get { return Debug.exceptions; }
        }

        public static bool Echo
        {
            get { return Debug.echo; }
            set { Debug.echo = value; }
        }

        public static IReadOnlyList<string> OpenedUrls
        {
            get { return Application.openedUrls; }
        }

        public static IReadOnlyList<string> AnalyticsEvents
        {
            get { return AnalyticsEvent.events; }
        }

        public static int Vibrations
        {
            get { return Handheld.vibrations; }
        }
        #endregion
    }
}
