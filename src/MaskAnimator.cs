/*
 * Plays a frame animation on a SpriteMask by swapping its sprite at a fixed interval. At the end
 * of the frames it restarts if looping, destroys rootObject if selfDestroy is set, or otherwise
 * stays on the last frame. Nothing plays until StartAnimation is called.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SpriteMask))]
public class MaskAnimator : MonoBehaviour
{
    public Sprite[] sprites;

    public float frameDuration = 0.1f;

    public bool loop;
    public bool selfDestroy;

    public GameObject rootObject;

    private SpriteMask mask;

    private YieldInstruction frameWait;

    private IEnumerator routine;

    private int size;

    private void Start()
    {
        routine = null;
        size = sprites.Length;
        mask = GetComponent<SpriteMask>();
        frameWait = new WaitForSeconds(frameDuration);
    }

    private void OnDestroy()
    {
        if (routine != null) StopCoroutine(routine);
    }

    public void SetSprites(Sprite[] sprites)
    {
        this.sprites = sprites;
        size = sprites.Length;
    }

    public void SetFrameDuration(float frameDuration)
    {
        this.frameDuration = frameDuration;
        frameWait = new WaitForSeconds(frameDuration);
    }

    public void StartAnimation()
    {
        StartCoroutine(routine = Routine());
    }

    private IEnumerator Routine()
    {
        // sprites is reread at each step, so SetSprites changes a running animation.
        for (var i = 0; i < sprites.Length; i++)
        {
            mask.sprite = sprites[i];
            yield return new WaitForSeconds(frameDuration);
        }

        if (loop)
        {
            // The new pass is stored in routine, so OnDestroy stops whichever pass is current.
            StartCoroutine(routine = Routine());
        }
        else if (selfDestroy)
        {
            Destroy(rootObject);
        }
    }
}
