/*
 * Passes prop hits on to the static controller; width sets where the next area goes.
 */
using UnityEngine;

namespace Helicopter
{
    public class Area : MonoBehaviour
    {
        public float width;

        public static Controller controller;

        public void Hit(Prop prop, Vector3 pos)
        {
            controller.Hit(prop, pos);
        }
    }
}
