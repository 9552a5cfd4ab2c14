/*
 * A map brick. If it is breakable, it adds itself to the controller's piece count on Start. On Hit
 * it releases particles, may spawn a powerup, decrements the count, ends the level at zero, plays
 * a sound and destroys itself. Unbreakable bricks ignore hits.
 */
using UnityEngine;

namespace Bricks
{
    public class Brick : MonoBehaviour
    {
        public static Controller controller;
        public bool breakable;
        public ParticleSystem ps;

        SpriteRenderer sr;

        void Awake()
        {
            // The particle system stays inactive until the brick breaks.
            ps.gameObject.SetActive(false);
            sr = GetComponent<SpriteRenderer>();
        }

        void Start()
        {
            // Each axis is flipped with a 50% chance.
            sr.flipX = Random.value > 0.5f;
            sr.flipY = Random.value > 0.5f;

            if (breakable)
                controller.pieces++;
        }

        public void Hit()
        {
            if (breakable)
            {
                // Detached so the particles outlive the destroyed brick.
                ps.transform.parent = null;
                ps.gameObject.SetActive(true);
                ps.Emit(10);

                //Check for power up spawn
                if (Random.value < controller.powerupChance)
                    controller.SpawnPowerup(transform.position);

                controller.pieces--;
                // The level completes exactly when the last breakable brick is hit.
                if (controller.pieces == 0)
                    controller.LevelComplete();

                controller.brickBreak.Play();
                Destroy(gameObject);
            }

        }


    }
}
