/*
 * A paddle that follows the mouse horizontally while the button is held. It keeps the grab offset,
 * clamps x to ±maxPosition, and flips the x scale to face its movement. Its width comes from two
 * power-ups: a timed grow coroutine and a counter of grow hits. UpdateGrowHits reconciles both
 * while keeping the scale sign. Space also adds a grow hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
    public class Player : MonoBehaviour
    {
        public enum POWER_UP_TYPE { GROW_TIME, GROW_HITS }

        #region Variables
        public float maxPosition;

        public float growDuration;
        public float normalSize, growSize;
        /// <summary>
        /// Count of grow hits, never left negative.
        /// </summary>
        int growHits;

        bool facingRight = true;
        #endregion

        #region Components
        Camera cam;
        #endregion

        #region Mouse_Position
        Vector3 offset;
        #endregion

        Coroutine growRoutine;

        void Awake()
        {
            cam = Camera.main;
        }

        void Start()
        {

        }

        void Update()
        {
            #region Mouse_Position
            if (Input.GetMouseButtonDown(0))
            {
                // Stores the offset at the press so the paddle keeps its grab point instead of
                // jumping to the cursor.
                offset = transform.position - cam.ScreenToWorldPoint(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 movement = cam.ScreenToWorldPoint(Input.mousePosition) + offset;
                //Clamp values, so that it's within bounds
                movement.x = Mathf.Clamp(movement.x, -maxPosition, maxPosition);

                //Keep the paddle at its current height
                movement.y = transform.position.y;

                //Change where the paddle looks

                if (transform.position.x - movement.x > 0.32f)
                    LookRight(false);
                else if(transform.position.x - movement.x < -0.32f)
                    LookRight(true);

                // A Vector2 converts with z = 0, so the paddle's z is reset.
                this.transform.position = movement;
            }
            #endregion

            if (Input.GetKeyDown(KeyCode.Space))
                ActivatePowerUp(POWER_UP_TYPE.GROW_HITS);
        }

        void LookRight(bool right)
        {
            Vector3 newScale = transform.localScale;
            // Only the sign of the x scale changes, so the width set by power-ups is kept.
            newScale.x = (right ? Mathf.Abs(newScale.x) : -Mathf.Abs(newScale.x));
            transform.localScale = newScale;
            facingRight = !facingRight;
        }

        public void ActivatePowerUp(POWER_UP_TYPE type)
        {
            switch (type)
            {
                case POWER_UP_TYPE.GROW_TIME:
                    // Stops any running timed grow so the duration restarts from now.
                    if (growRoutine != null)
                        StopCoroutine(growRoutine);
                    growRoutine = StartCoroutine(TimeGrowPowerUp());
                    break;
                case POWER_UP_TYPE.GROW_HITS:
                    UpdateGrowHits(1);
                    break;
                default:
                    break;
            }
        }

        public void UpdateGrowHits(int sumAmount)
        {
            // The paddle stays grown while growHits > 0. A result at or below 0 clamps to 0 and
            // restores normal size, unless a timed grow is running. The paddle keeps the side it
            // faces.
            growHits += sumAmount;
            Vector3 newScale = transform.localScale;
            if(growHits > 0)
                newScale.x = growSize;
            else
            {
                growHits = 0;
                newScale.x = growRoutine != null ? growSize : normalSize;
            }
            // Reapplies the facing. Facing left with growSize 2 gives an x scale of -2.
            newScale.x *= Mathf.Sign(transform.localScale.x);

            transform.localScale = newScale;
        }

        IEnumerator TimeGrowPowerUp()
        {
            // Grows the paddle, facing the same side, and after growDuration leaves its size to
            // the hit-based grow.
            Vector3 scale = transform.localScale;
            scale.x = growSize * Mathf.Sign(scale.x);
            transform.localScale = scale;

            // After the wait the routine reference is cleared before UpdateGrowHits(0). With no
            // grow hits the paddle returns to normalSize; otherwise it stays grown.
            yield return new WaitForSeconds(growDuration);

            growRoutine = null;
            UpdateGrowHits(0);
        }
    }
}
