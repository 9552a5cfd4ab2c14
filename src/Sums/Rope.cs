/*
 * Treats a chain of nested first children, starting at this object, as the segments of a rope, and
 * can lengthen, shorten and color it. Init walks the chain once and caches it. Length, Display and
 * SetLength each call Init first, so they can be used in any order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sums
{
    public class Rope : MonoBehaviour
    {
        List<GameObject> segments;
        List<SpriteRenderer> segmentSprites;

        public static Material gray;
        public static Material def;

        bool init;

        BoxCollider2D box;
        Transform lastT;
        Vector3 childLocalPos;
        Vector2 colliderSize;

        public int Length
        {
            get
            {
                Init();
                return segments.Count;
            }
        }

        public void Init()
        {
            // Runs only once; later calls keep the cached lists, so segments added other than
            // through SetLength are not seen.
            if (init)
                return;

            init = true;
            box = GetComponent<BoxCollider2D>();
            colliderSize = box.size;

            segments = new List<GameObject>();
            segmentSprites = new List<SpriteRenderer>();
            segments.Add(this.gameObject);
            segmentSprites.Add(GetComponent<SpriteRenderer>());
            Transform t = this.transform;

            // The first child's local offset is the spacing reused for every new segment.
            childLocalPos = t.GetChild(0).localPosition;

            while (t.childCount != 0)
            {
                t = t.GetChild(0);
                segments.Add(t.gameObject);
                segmentSprites.Add(t.GetComponent<SpriteRenderer>());
            }

            lastT = t;
        }

        /// <summary>
        /// Colors segments start through end - 1 with def, or with gray when yes is false; a range
        /// past the end or below 0 changes nothing.
        /// </summary>
        public void Display(int start, int end, bool yes = true)
        {
            Init();
            if (end > segments.Count || start < 0)
                return;

            for (int i = start; i < end; i++)
            {
                segmentSprites[i].material = yes ? def : gray;
            }
        }

        public void SetLength(int length)
        {
            Init();
            if (length >= segments.Count)
            {
                int missing = length - segments.Count;
                for (int j = 0; j < missing; j++)
                {
                    // Each new segment is a clone of the current last segment, parented to it, so
                    // the chain stays nested.
                    GameObject cl = Instantiate(lastT.gameObject, lastT);
                    lastT = cl.transform;
                    lastT.localPosition = childLocalPos;
                    segments.Add(cl);
                    segmentSprites.Add(cl.GetComponent<SpriteRenderer>());
                }

            }
            else
            {
                // Segments are destroyed from the end until length of them remain.
                while (length != segments.Count)
                {
                    int last = segments.Count - 1;
                    Destroy(segments[last]);
                    segments.RemoveAt(last);
                    segmentSprites.RemoveAt(last);
                }
                lastT = segments[segments.Count - 1].transform;
            }

            // The collider spans length segments, offset by half so it starts at the root. Example:
            // colliderSize.x 0.5 and length 6 give size 3 and offset 1.5.
            box.size = new Vector2(colliderSize.x * length, colliderSize.y);
            box.offset = new Vector2(0.5f * colliderSize.x * length, 0);
        }

        /// <summary>
        /// World position of segment i, where i must be below Length.
        /// </summary>
        public Vector3 GetPosition(int i)
        {
            return segments[i].transform.position;
        }
    }
}
