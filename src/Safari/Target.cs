/*
 * Moves one animal in a straight line across the screen, scales it by how far across it is, and
 * removes it after one crossing. Start picks a speed and, half the time, mirrors the start point
 * and direction so the animal walks the other way. Update moves it, and the pointer callbacks tell
 * the controller when it is hovered.
 */
using UnityEngine;
using TMPro;
using Safari;

namespace Safari
{
    public class Target : MonoBehaviour
    {
        public static Controller controller;

        public int id;

        public Vector3 direction;
        public float speed;

        float travelTime;
        float totalTime;

        void Start()
        {
            // Speed is random between half of targetSpeed and the full value.
            speed = Random.Range(controller.targetSpeed / 2f, controller.targetSpeed);
            transform.right = direction;

            travelTime = 0;
            // The path runs through the origin to the mirrored point, so the crossing time is
            // twice the start distance divided by speed.
            totalTime = Vector3.Distance(transform.position, -transform.position) / speed;

            if (Random.Range(0, 2) == 0)
            {
                transform.position *= -1;
                direction *= -1;

                travelTime = totalTime;

                GetComponent<Spine.Unity.SkeletonAnimation>().initialFlipX = true;
            }


            GetComponent<Spine.Unity.SkeletonAnimation>().Initialize(true);


                Destroy(gameObject, totalTime);
        }

        void Update()
        {
            transform.position += speed * Time.deltaTime * direction;

            // travelTime/totalTime runs from 0 to 1 going right and from 1 to 0 going left, so the
            // scale follows position, smallest on the left and largest on the right. Example:
            // totalTime 4 and one second after a leftward start give 0.75.
            float scale = Mathf.Lerp(controller.minScale, controller.maxScale, travelTime / totalTime);
            transform.localScale = new Vector3(scale, scale, scale) ;

            if(direction.x > 0)
            {
                travelTime += Time.deltaTime;
            } else
            {
                travelTime -= Time.deltaTime;
            }

        }

        void OnMouseEnter()
        {
            controller.OverTarget(this);
        }

        void OnMouseExit()
        {
            controller.ExitTarget();
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            
        }
    }
}
