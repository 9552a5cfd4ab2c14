/*
 * Starts a coroutine that calls Fade to go from clear to black over duration seconds, waits that
 * long, loads the named scene through ManagerScenes, then calls Fade again to go from black back
 * to clear.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Scene changes behind a fade to black.
/// </summary>
public class Transition : Singleton<Transition>
{
    public float duration = 0.5f;

    public void GoToScene(string name)
    {
        StartCoroutine(GoToSceneRoutine(name));
    }

    IEnumerator GoToSceneRoutine(string name)
    {
        var clear = new Color(0, 0, 0, 0);

        Fade.Instance.FadeTo(clear, Color.black, Fade.Option.Normal, duration);
        yield return new WaitForSeconds(duration);

        ManagerScenes.LoadScene(name);
        Fade.Instance.FadeTo(Color.black, clear, Fade.Option.Normal, duration);
    }
}
