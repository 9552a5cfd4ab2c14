/*
 * A falling powerup that moves down at the controller's powerupSpeed. On touching a Player-tagged
 * trigger it asks the controller to grant the hit-grow power-up and destroys itself. On a
 * Respawn-tagged trigger it is destroyed with no effect.
 */
using UnityEngine;

namespace Bricks
{
    public class Powerup : MonoBehaviour
    {
        public static Controller controller;
        float speed;

        // Start is called before the first frame update
        void Start()
        {
            speed = controller.powerupSpeed;
        }

        // Update is called once per frame
        void Update()
        {
            // Scaled by deltaTime, so speed is world units per second.
            transform.position += speed*Time.deltaTime * Vector3.down;
        }

        void PickUp()
        {
            Debug.Log("Pick up!");
            controller.PickupPowerup();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                Debug.Log("Pickup powerup");
                PickUp();
                Destroy(gameObject);
            }
            else if (collision.CompareTag("Respawn"))
            {
                Debug.Log("Destroy powerup");
                Destroy(gameObject);
            }
        }
    }
}
