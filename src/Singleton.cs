using UnityEngine;

/// <summary>
/// Base for objects that exist once. The first copy is kept across scene loads; a later copy
/// destroys its own object.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance;

    void Awake()
    {
        // A destroyed instance compares null, so a new copy can take its place.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = (T)this;
        DontDestroyOnLoad(gameObject);
        OnAwakeCallback();
    }

    /// <summary>
    /// Runs once, on the kept copy only.
    /// </summary>
    protected virtual void OnAwakeCallback()
    {
    }
}
