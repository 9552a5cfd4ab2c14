using System.Collections;
using EvraTro;
using UnityEngine;

/// <summary>
/// Tutorial hand on the UI canvas; positions are screen points. Each hint stops the one before
/// and repeats until another starts or the hand is hidden.
/// </summary>
public class Hand : MonoBehaviour
{
    /// <summary>
    /// A point of a traced path.
    /// </summary>
    public class Pair
    {
        public Vector3 pos;
    }

    public Animator animator;
    // Seconds the hand rests before and after a move, and the length of the move between clicks.
    public float pause = 0.5f;
    public float travelDuration = 1;

    public void Click(Vector3 pos)
    {
        StopAllCoroutines();
        transform.position = pos;
        StartCoroutine(ClickRoutine());
    }

    /// <summary>
    /// Clicks where the hand already is.
    /// </summary>
    public void ClickStatic()
    {
        StopAllCoroutines();
        StartCoroutine(ClickRoutine());
    }

    public void ClickTravelClick(Vector3 from, Vector3 to)
    {
        StopAllCoroutines();
        StartCoroutine(ClickTravelClickRoutine(from, to));
    }

    public void HoldAndTravel(Vector3 from, Vector3 to, float duration)
    {
        StopAllCoroutines();
        StartCoroutine(HoldAndTravelRoutine(from, to, duration));
    }

    /// <summary>
    /// Holds at the first point and moves through the others at speed (screen units a second).
    /// </summary>
    public void HoldAndTrace(Pair[] path, float speed, float wait)
    {
        StopAllCoroutines();
        StartCoroutine(HoldAndTraceRoutine(path, speed, wait));
    }

    IEnumerator ClickRoutine()
    {
        while (true)
        {
            animator.Play("Click");
            yield return new WaitForSeconds(pause);
        }
    }

    IEnumerator ClickTravelClickRoutine(Vector3 from, Vector3 to)
    {
        while (true)
        {
            transform.position = from;
            animator.Play("Click");
            yield return new WaitForSeconds(pause);
            yield return Travel(from, to, travelDuration);
            animator.Play("Click");
            yield return new WaitForSeconds(pause);
        }
    }

    IEnumerator HoldAndTravelRoutine(Vector3 from, Vector3 to, float duration)
    {
        while (true)
        {
            transform.position = from;
            animator.Play("Hold");
            yield return new WaitForSeconds(pause);
            yield return Travel(from, to, duration);
            animator.Play("Release");
            yield return new WaitForSeconds(pause);
        }
    }

    IEnumerator HoldAndTraceRoutine(Pair[] path, float speed, float wait)
    {
        while (true)
        {
            transform.position = path[0].pos;
            animator.Play("Hold");
            yield return new WaitForSeconds(pause);
            for (int i = 1; i < path.Length; i++)
                yield return Travel(path[i - 1].pos, path[i].pos, Vector3.Distance(path[i - 1].pos, path[i].pos) / speed);
            animator.Play("Release");
            yield return new WaitForSeconds(wait);
        }
    }

    IEnumerator Travel(Vector3 from, Vector3 to, float duration)
    {
        return Utils.ActionLoopRoutine(duration, t => transform.position = Vector3.Lerp(from, to, t));
    }
}
