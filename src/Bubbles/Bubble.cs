/*
 * A bubble in a grid, holding its cell, a placed flag and an id. Mouse releases always go to the
 * shared static controller, and collisions go there only while the bubble is unplaced. Appear,
 * Hide and Shot play named animator states. Pop, after a delay, spawns shine and explosion effects
 * and destroys the bubble, while Fall drops it under gravity and removes it after 3 s.
 */
using System.Collections;
using UnityEngine;

namespace Bubbles
{
    public class Bubble : WildCard {
        public static Controller controller;
        [HideInInspector]
        public int x, y;
        public Animator animator;
        public SpriteRenderer spriteRenderer;
        public Transform pivot;
        public GameObject shinePrefab;
        public GameObject explosionPrefab;
        [HideInInspector]
        public bool placed = false;
        [HideInInspector]
        public int id = -1;

        IEnumerator routine;

        void Start()
        {
            // The type is set in Start, so it is only available after the first frame.
            type = Type.bubble;
        }

        IEnumerator AnimationRoutine()
        {
            yield return new WaitForSeconds(Random.Range(3f, 8f));

            while (true)
            {
                yield return new WaitForSeconds(Random.Range(3f, 8f));
            }
        }

        void OnDestroy()
        {
            if(routine != null)
                StopCoroutine(routine);
        }

        public void OnMouseUp()
        {
            controller.OnBubbleUp(this);
        }

        public void OnCollisionEnter2D(Collision2D col)
        {
            // Collisions are ignored once placed.
            if (!placed)
                controller.OnBubbleCollisionEnter(this, col);
        }

        public void Appear(float wait)
        {
            // Scale starts at zero and the Appear animation plays after wait seconds.
            pivot.localScale = Vector3.zero;
            StartCoroutine(EvraTro.Utils.ActionRoutine(wait, () => animator.Play("Appear")));
        }

        public void Hide()
        {
            animator.Play("Hide");
        }

        public void Shot()
        {
            animator.Play("Shot");
        }

        public void Shine()
        {
        }

        public void Pop(float wait)
        {
            StartCoroutine(EvraTro.Utils.ActionRoutine(wait, () =>
            {
                GameObject shine = Instantiate(shinePrefab);
                shine.transform.position = transform.position;

                GameObject explosion = Instantiate(explosionPrefab);
                explosion.transform.position = transform.position;
                // The explosion's texture sheet takes the bubble's current sprite, so the debris
                // matches it.
                explosion.GetComponent<ParticleSystem>().textureSheetAnimation.SetSprite(0, spriteRenderer.sprite);

                // Destroyed inside the delayed callback, so the bubble stays visible until the
                // wait ends.
                Destroy(gameObject);
            }));
        }

        public void Fall()
        {
            // The collider is removed so the falling bubble passes through others, and it is
            // destroyed after 3 s anyway.
            gameObject.AddComponent<Rigidbody2D>().gravityScale = 2;
            Destroy(gameObject.GetComponent<Collider2D>());
            Destroy(gameObject, 3f);
        }
    }
}
