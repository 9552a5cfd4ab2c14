using UnityEngine;

namespace Tamagochi
{
    public class Target : MonoBehaviour
    {

        /// <summary>
        /// Set by Unity's mouse enter and exit callbacks, which need a collider here. Controller
        /// polls it each frame.
        /// </summary>
        public bool mouseIsOver;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnMouseEnter()
        {
            mouseIsOver = true;
        }

        private void OnMouseExit()
        {
            mouseIsOver = false;
        }


    }
}
