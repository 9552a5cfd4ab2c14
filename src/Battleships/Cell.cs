/*
 * Acts as one square of a board and repaints itself every frame: white when empty, black when it
 * holds a ship, and cyan once it has been shot. The controller sets its coordinates, ship and hit
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battleships
{
    [System.Serializable]
    public class Cell : MonoBehaviour
    {
        public static Controller controller;

        public RectTransform rect;

        [Header("Debug")]
        public bool hasShip;
        public Ship ship;
        public int x, y;

        public bool hit;

        public Image image;

		void Update()
		{
            if(!hit)
            {
                image.color = hasShip ? Color.black : Color.white;
            }
            else
            {
                image.color = Color.cyan;
            }
		}

        /// <summary>
        /// Marks the cell as shot, so the next Update paints it cyan.
        /// </summary>
        public void Hit(bool hit)
        {
            this.hit = true;
        }
    }
}
