/*
 * Scrolls a sprite endlessly. Init clones the object, strips the Parallax from the copy, and
 * places the copy one sprite length plus spacing behind. A coroutine then moves both along
 * direction, repeatedly jumping the one in front back behind the other. A Relative layer takes
 * relativeTo's speed times relativeSpeed and initialises that layer first if needed.
 */
using System.Collections;
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public enum Type
    {
        Relative,
        Standalone
    }

    [Header("Configuration")] public Type type = Type.Standalone;
    public Parallax relativeTo;
    public Vector3 spacing;
    public float relativeSpeed = 1.2f;
    private bool ready;
    private float speed_abs;

    [Space] public float speed = 2;

    private float duration;
    [Space] public Vector3 direction = new Vector3(1, 0);
    private Vector3 offsetPos;

    private void Start()
    {
        if (!ready) Init();
    }

    public void Init()
    {
        if (type == Type.Relative)
        {
            // The ready flag keeps a layer from being initialised twice when other layers depend
            // on it.
            if (!relativeTo.ready) relativeTo.Init();

            speed_abs = relativeTo.speed_abs * relativeSpeed;
        }
        else
        {
            speed_abs = speed;
        }

        // Get size of background
        var bg = GetComponent<SpriteRenderer>();
        var size = (Vector2) bg.bounds.size;

        // set direction to have magnitude 1
        direction.Normalize();

        // How far the bg needs to move, and time to get there to keep parallax speed constant.
        offsetPos = new Vector3(direction.x * size.x, direction.y * size.y) +
                    new Vector3(direction.x * spacing.x, direction.y * spacing.y);
        // E.g. an offset of length 10 at speed 2 gives 10, halved in the routine to 5. The pair
        // has then moved exactly one offset between jumps.
        duration = offsetPos.magnitude * 2.0f / speed_abs;

        //Clone this object
        var otherObject = Instantiate(gameObject, transform.parent).transform;
        // Removing the copied Parallax keeps the clone from running its own Init and cloning
        // itself again.
        Destroy(otherObject.GetComponent<Parallax>());

        var bg2 = otherObject.GetComponent<SpriteRenderer>();
        // set the bgs sprite
        bg2.sprite = bg.sprite;

        otherObject.localPosition = transform.localPosition - offsetPos;

        StartCoroutine(MovementRoutine(transform, otherObject, duration));

        ready = true;
    }

    private IEnumerator MovementRoutine(Transform myself, Transform other, float duration)
    {
        //Half duration to fit left and right of camera
        duration *= 0.5f;

        var target = 0;
        var t = 0.0f;
        while (true)
        {
            // Waits a frame first, so the first movement uses a real deltaTime.
            yield return null;
            t += Time.deltaTime;

            var frameMovement = Time.deltaTime * speed_abs * direction;
            myself.localPosition += frameMovement;
            other.localPosition += frameMovement;

            if (t >= duration)
            {
                // Alternates which sprite jumps: target 0 moves the original behind the clone, and
                // target 1 moves the clone behind the original.
                if (target == 0)
                    myself.localPosition = other.localPosition - offsetPos;
                else
                    other.localPosition = myself.localPosition - offsetPos;

                t = 0;

                target++;
                target %= 2;
            }
        }
    }
}
