/*
 * Forwards mouse releases on the cannon to the shared static controller.
 */
using UnityEngine;
using Battleships;

namespace Bubbles
{
    public class Canon : MonoBehaviour
    {
        public static Controller controller;

        public void OnMouseUp()
        {
            controller.OnCannonUp(this);
        }
    }
}
