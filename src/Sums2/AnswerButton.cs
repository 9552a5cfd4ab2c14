/*
 * Shows a numeric value on a button and, when the button is clicked, passes its id to the shared
 * controller's Answer.
 */
using UnityEngine;

namespace Sums2
{
    public class AnswerButton : MonoBehaviour
    {
        public static Controller controller;
        public TMPro.TextMeshPro buttonValue;
        public int id;
        public Animator anim;

        public void SetValue(int value)
        {
            buttonValue.text = value.ToString();
        }

        public void Answer()
        {
            controller.Answer(id);
        }

        private void OnMouseDown()
        {
            Answer();
        }
    }
}
