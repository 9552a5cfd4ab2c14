/*
 * Base for level props. On any 2D trigger entry it reports itself and its position to the Area
 * above it, which forwards to the controller. The controller then calls Hit, which plays the
 * optional sound, particle and animation and may destroy the object. Subclasses set type in Start;
 * until then, or on a plain Prop, type keeps its default of Coin.
 */
using System;
using UnityEngine;

namespace Helicopter
{
    public class Prop : MonoBehaviour
    {
        public enum Type { Coin, Enemy, Terrain, Loading }

        [HideInInspector]
        public Type type;
        Area area;

        public ManagerSound.Setup hitSound;

        public GameObject particleOnHit;

        public string animationOnHit, animationIdle;

        public bool destroyOnHit;

        private void Awake()
        {
            // An Area on this object or a parent is required, since OnTriggerEnter2D calls it
            // unchecked.
            area = GetComponentInParent<Area>();
            if (!string.IsNullOrEmpty(animationIdle))
                GetComponent<Animator>().Play(animationIdle);
        }

        /// <summary>
        /// The entering collider is not checked, so any trigger contact counts as a hit.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D col)
        {
            area.Hit(this, transform.position);
        }

        public virtual void Hit()
        {
            if (hitSound.clip != null)
                hitSound.Play();

            if (particleOnHit != null)
            {
                var p = Instantiate(particleOnHit).transform;
                p.position = transform.position;
            }

            if (!string.IsNullOrEmpty(animationOnHit))
                GetComponent<Animator>().Play(animationOnHit);

            if (destroyOnHit)
                Destroy(gameObject);
        }
    }
}
