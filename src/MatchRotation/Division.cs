using UnityEngine;
using TMPro;

namespace MatchRotation
{
    /// <summary>
    /// A clickable tile. OnMouseDown needs a collider on this object. The tile passes its row-major
    /// index to the controller.
    /// </summary>
    public class Division : MonoBehaviour
    {
        int index;
        Controller parent;

        public void setRefs(Controller parent, int index)
        {
            this.index = index;
            this.parent = parent;
        }

        void OnMouseDown()
        {
            parent.rotateSingle(index);
        }
    }
}
