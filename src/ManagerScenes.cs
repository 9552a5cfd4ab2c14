using UnityEngine.SceneManagement;

/// <summary>
/// Scene loads by name. Keeps the name of the active scene, which additive loads merged into it
/// do not change.
/// </summary>
public static class ManagerScenes
{
    public static string activeScene;

    public static void Initialize()
    {
        activeScene = SceneManager.GetActiveScene().name;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (mode == LoadSceneMode.Single)
            activeScene = scene.name;
    }

    public static void LoadScene(string name)
    {
        SceneManager.LoadScene(name, LoadSceneMode.Single);
    }

    /// <summary>
    /// Loads the scene over the active one and merges it in, so its objects go with the active
    /// scene on the next load.
    /// </summary>
    public static void LoadSceneAdditiveMerge(string name)
    {
        void Merge(Scene scene, LoadSceneMode mode)
        {
            // Other loads raise the event too; only this one is merged.
            if (scene.name != name)
                return;

            SceneManager.sceneLoaded -= Merge;
            SceneManager.MergeScenes(scene, SceneManager.GetActiveScene());
        }

        SceneManager.sceneLoaded += Merge;
        SceneManager.LoadScene(name, LoadSceneMode.Additive);
    }

    public static void ReloadScene()
    {
        LoadScene(SceneManager.GetActiveScene().name);
    }
}
