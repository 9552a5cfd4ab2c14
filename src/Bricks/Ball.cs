/*
 * Moves a breakout ball by setting its velocity every physics step from speed and a unit
 * direction. A coroutine adds speed at fixed intervals. Each collision reflects the direction off
 * the contact normal with random jitter, breaks bricks, and after a paddle hit sends the ball
 * upward. Another coroutine samples the position after each collision and picks a new direction
 * when the ball barely moved. Touching a Respawn-tagged trigger reports a death to the controller
 * and destroys the ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
    public class Ball : MonoBehaviour
    {
        /// <summary>
        /// Set in the controller's Awake. Start reads ballSpeed from it, so it must be set before
        /// any ball spawns.
        /// </summary>
        public static Controller controller;
        public float speed;
        public Vector2 direction;
        public float randomBounceMax;
        public float speedIncreaseTime;
        public float speedIncreaseAmount;
        public float stationaryTime;
        public float stationaryDistance;
        Rigidbody2D rb;
        /// <summary>
        /// Set on every collision and cleared by StaticBallCheck after one measurement, so the
        /// stuck check runs once per collision.
        /// </summary>
        bool collided;

        void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
        }

        void Start()
        {
            // Overwrites the inspector value with the controller's ball speed.
            speed = controller.ballSpeed;

            // x is in [-1, 1] and y is 1, so the start is always upward and at most 45° off
            // vertical. For example, (1, 1) normalizes to (0.707, 0.707).
            direction = new Vector2(Random.Range(-1f, 1f), 1f).normalized;
            StartCoroutine(SpeedIncrease());

            StartCoroutine(StaticBallCheck());
        }

        void FixedUpdate()
        {
            // The velocity is overwritten each step, so the physics bounce response never lasts.
            // Only direction steers the ball, which is why collisions recompute it.
            rb.velocity = speed * direction;
        }

        IEnumerator SpeedIncrease()
        {
            // One WaitForSeconds is reused, so the interval is fixed when the ball starts. With
            // time 5 and amount 0.5, speed rises by 0.5 every 5 s without limit.
            WaitForSeconds timer = new WaitForSeconds(speedIncreaseTime);

            while (true)
            {
                yield return timer;
                speed += speedIncreaseAmount;
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            collided = true;
            if (collision.contacts.Length > 0)
            {
                Vector2 newDir = Vector2.Reflect(direction, collision.contacts[0].normal.normalized);
                // Jitter of up to randomBounceMax on each axis is added, then the result is
                // normalized again so speed alone sets the magnitude.
                direction = (newDir + new Vector2(Random.Range(-randomBounceMax, randomBounceMax), Random.Range(-randomBounceMax, randomBounceMax))).normalized;
            }

            Brick brick = collision.gameObject.GetComponent<Brick>();
            if(brick != null)
            {
                brick.Hit();
            }

            Player player = collision.gameObject.GetComponent<Player>();
            if(player != null)
            {
                // Forces y positive so the ball leaves the paddle upward even if reflection or
                // jitter pointed it down.
                direction.y = Mathf.Abs(direction.y);
                controller.playerBounce.Play();

                //First bounce
                if(controller.hand != null)
                {
                    Destroy(controller.hand.gameObject);
                    // Clearing the reference means the tutorial hand is removed only on the first
                    // paddle bounce.
                    controller.hand = null;
                }
            }

            controller.ballBounce.Play();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Respawn"))
            {
                // The controller decrements lives and may start a countdown that spawns a new
                // ball.
                controller.BallDeath();
                Destroy(gameObject);
            }
        }

        IEnumerator StaticBallCheck()
        {
            WaitForSeconds stationaryWait = new WaitForSeconds(stationaryTime);

            while (true)
            {

                if (collided)
                {
                    // Samples the position, waits stationaryTime, then samples again.
                    Vector2 pos1 = transform.position, pos2;
                    yield return stationaryWait;
                    pos2 = transform.position;

                    //Set a new direction if the ball isn't moving too much
                    if (Vector2.Distance(pos1, pos2) < stationaryDistance)
                    {
                        Debug.LogWarning("STATIONARY!");
                        // The new direction is fully random and may point downward.
                        direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
                    }

                    collided = false;
                }

                // Polls every frame until the next collision sets the flag.
                yield return null;
            }
        }


    }
}
