/*
 * Lets an answer rope be dragged with the pointer, sends it back home on release, and reports the
 * drop to the controller. Fix must run before any drag, because it stores both the home position
 * and the camera that Follow uses.
 */
using System.Collections;
using EvraTro;
using UnityEngine;

namespace Sums {
    public class Dragable : MonoBehaviour
    {
        public static Controller controller;
        public Vector3 fixedPosition;

        public int value;
        public int index;
        
        Camera cam;

        IEnumerator routine;

        public void Fix()
        {
            fixedPosition = transform.position;

            cam = controller.cam;
        }

        public void Stop()
        {
            StopCoroutine(routine);
        }

        void OnMouseDown()
        {
            StartCoroutine(routine = Follow());
        }

        IEnumerator Follow()
        {
            // Keeping the grab offset stops the rope's pivot from snapping to the pointer.
            Vector3 offset = transform.position - cam.ScreenToWorldPoint(Input.mousePosition);
            offset.z = 0;

            while (true)
            {
                yield return null;

                Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
                pos.z = fixedPosition.z;

                // Moving a fraction of the gap each frame, about 8 × deltaTime, makes the rope
                // trail the pointer smoothly.
                transform.position = Vector3.Lerp(transform.position, pos + offset, Time.deltaTime * 8);
            }
        }

        void OnMouseUp()
        {
            StopCoroutine(routine);

            // The return starts before StopDrag is called, so an accepted drop calls Stop to
            // cancel it.
            StartCoroutine(routine = Utils.ActionLoopRoutine(1, delegate (float f)
             {
                 transform.position = Vector3.Lerp(transform.position, fixedPosition, f);
             }));

            controller.StopDrag(this);
        }
    }
}
