// Stand-in for the game engine: 2D bodies and colliders. There is no collision detection: the
// host side sends OnCollisionEnter2D/OnTriggerEnter2D with SendMessage, as the engine would.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        Vector2 force;

        public void AddForce(Vector2 force)
        {
            this.force += force;
        }

        /// <summary>
        /// One fixed step: gravity and the forces added since the last step change the velocity,
        /// which moves the transform.
        /// </summary>
        internal void Simulate(float dt)
        {
            velocity += (new Vector2(0, -9.81f) * gravityScale + force) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct ContactPoint2D
    {
        public Vector2 normal { get; private set; }

        public ContactPoint2D(Vector2 normal)
        {
            this.normal = normal;
        }
    }

    /// <summary>
    /// What the engine hands to OnCollisionEnter2D; the host side makes one for the object hit.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject { get; private set; }
        public ContactPoint2D[] contacts { get; private set; }

        public Collision2D(GameObject other, params ContactPoint2D[] contacts)
        {
            gameObject = other;
            this.contacts = contacts;
        }
    }
}
