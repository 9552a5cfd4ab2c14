/*
 * A simpler bouncing ball. It sets its velocity every physics step from speed and direction. On
 * collision it reflects off the contact normal with random jitter, is forced upward off
 * Player-tagged objects, and hits any Brick it touches. It has no speed-up, stuck check or lives.
 */
using UnityEngine;

namespace Bricks
{
    public class Ballback : MonoBehaviour
    {
        public float speed;
        public Vector2 direction;
        public float randomBounceMax;

        Rigidbody2D rb;
        void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
            print("ASDFASDFASFDASFS");
        }

        void FixedUpdate()
        {
            // Velocity is reset every step, so only direction changes from a bounce persist.
            rb.velocity = speed * direction;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.contacts.Length > 0)
            {
                Vector2 newDir = Vector2.Reflect(direction, collision.contacts[0].normal.normalized);
                direction = (newDir + new Vector2(Random.Range(-randomBounceMax, randomBounceMax), Random.Range(-randomBounceMax, randomBounceMax))).normalized;

                if (collision.gameObject.CompareTag("Player"))
                {
                    // The upward clamp only applies when contacts exist, since it sits inside the
                    // reflection branch.
                    direction.y = Mathf.Abs(direction.y);
                }
            }



            Brick brick = collision.gameObject.GetComponent<Brick>();
            if (brick != null)
            {
                brick.Hit();
            }



        }
    }
}
