/*
 * A ship piece on a UI grid that stores its cell coordinates, orientation, length, hit count and
 * whether it has been placed. Set resets all of these for a new layout. Hit counts damage up to
 * the ship's size. Pointer presses, drags and releases go to the shared static controller, but
 * only once the ship is placed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Battleships
{
    public class Ship : MonoBehaviour, IPointerDownHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// Shared by every Ship. It must be assigned before a placed ship gets pointer input,
        /// because the handlers call it without checking.
        /// </summary>
        public static Controller controller;

        public Image image;
        public RectTransform rect;

        public bool horizontal;
        public int x;
        public int y;
        public int size;
        public int hits;
        public bool placed;

        public void Set(Sprite s)
        {
            this.image.sprite = s;
        }

        public void SetPosition(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Starts the ship horizontal, unplaced and undamaged, so pointer events are ignored until
        /// placed is set elsewhere.
        /// </summary>
        public void Set(RectTransform rect, int x, int y, int size)
        {
            this.rect = rect;
            this.x = x;
            this.y = y;
            this.size = size;
            this.horizontal = true;
            this.placed = false;
            this.hits = 0;
        }

        public void Hide()
        {
        }

        public void Show()
        {
        }

        public void Hit(bool enemyShip)
        {
            print("Hit in " + (enemyShip ? "enemy ship" : "player ship."));

            hits++;
            // Only exact equality reacts. With size 3 the third hit reports the ship down, and any
            // further hits do nothing more.
            if (hits == size)
            {
                if (enemyShip)
                {
                    Show();
                    print("Full ship down");
                }
            }
        }

        #region UI+
        /// <summary>
        /// Down, drag and up events are forwarded with the ship itself, and only for placed ships.
        /// </summary>
        public void OnPointerDown(PointerEventData data)
        {
            if (placed)
                controller.ShipMovementDown(this);
        }

        public void OnBeginDrag(PointerEventData data)
        {

        }

        public void OnDrag(PointerEventData data)
        {
            if (placed)
                controller.ShipMovementDrag(this);
        }

        public void OnPointerUp(PointerEventData data)
        {
            if (placed)
                controller.ShipMovementUp(this);
        }

        public void OnEndDrag(PointerEventData data)
        {
            
        }
        #endregion
    }

}
