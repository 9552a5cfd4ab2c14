/*
 * Shows a number on a button and passes it to the controller's Answer when the button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sums {
    public class Number : MonoBehaviour
    {
        public Text text;
        public static Controller controller;

        public int value = -1;

        void Start()
        {
            // -1 means unset, and the value becomes the position among siblings, so the third
            // child shows 2.
            if (value == -1)
            {
                value = transform.GetSiblingIndex();
            }

            if (text == null)
                text = GetComponentInChildren<Text>();

            text.text = value.ToString();
        }

        public void ButtonCallback()
        {
            controller.Answer(value);
        }
    }
}
