/*
 * Forwards a tap on one puzzle piece to the controller, using the index that setRefs stored when
 * the piece was built.
 */
using UnityEngine;
using TMPro;

namespace MatchRotation
{
    public class Division : MonoBehaviour
    {
        int index;
        Controller controller;

        public void setRefs(Controller controller, int index)
        {
            this.index = index;
            this.controller = controller;
        }

        void OnMouseDown()
        {
            controller.rotateSingle(index);
        }
    }
}
