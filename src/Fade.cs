using System.Collections;
using EvraTro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colour fades of a full-screen image. A new fade stops the one running.
/// </summary>
public class Fade : Singleton<Fade>
{
    public enum Option
    {
        // Stays at the target colour.
        Normal,
        // Goes back to the start colour afterwards, as a flash.
        Additive
    }

    public Image image;

    Coroutine fading;

    public void FadeTo(Color from, Color to, Option option, float duration)
    {
        if (fading != null)
            StopCoroutine(fading);

        fading = StartCoroutine(FadeRoutine(from, to, option, duration));
    }

    IEnumerator FadeRoutine(Color from, Color to, Option option, float duration)
    {
        yield return Utils.ActionLoopRoutine(duration, t => image.color = Color.Lerp(from, to, t));

        if (option == Option.Additive)
            yield return Utils.ActionLoopRoutine(duration, t => image.color = Color.Lerp(to, from, t));
    }
}
