// Stand-in for the game engine: scenes. A scene's content is whatever the host side registered
// for its name (Host.RegisterScene); a name with nothing registered loads empty.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public string name
        {
            get
            {
                if (handle == Engine.DontDestroyHandle) return "DontDestroyOnLoad";
                return Engine.scenes.TryGetValue(handle, out var n) ? n : null;
            }
        }

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (var go in Engine.objects)
                if (go.transform.parent == null && go.sceneHandle == handle) roots.Add(go);
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }

        /// <summary>
        /// Loads at the end of the current frame, or at once when called between frames.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.LoadScene(sceneName, mode);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }

        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            Engine.MergeScenes(sourceScene, destinationScene);
        }
    }
}
