using UnityEngine;

namespace Menu
{
    /// <summary>
    /// The menu scene: tells the ads manager the menu opened and holds the flags a won game leaves
    /// for the menu.
    /// </summary>
    public class Controller : MonoBehaviour
    {
        public static Controller instance;

        // Left by Main for the menu scene: redirect after a game's first win, raisePilar when that
        // game was the quiz, raiseShip after a Bubbles win.
        public static bool redirect;
        public static bool raisePilar;
        public static bool raiseShip;

        // Read by the menu's movement while a panel covers it.
        public bool movementBlocked;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            ManagerAds.OpenMenu();
        }

        public void MovementBlock()
        {
            movementBlocked = true;
        }

        public void MovementUnblock()
        {
            movementBlocked = false;
        }
    }
}
