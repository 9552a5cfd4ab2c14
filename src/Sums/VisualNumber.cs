/*
 * Holds the dot objects that make up a number and returns them through GetDots.
 */
using UnityEngine;

namespace Sums
{
    public class VisualNumber : MonoBehaviour
    {
        public GameObject[] dotsGameObjects;

        public GameObject[] GetDots()
        {
            return dotsGameObjects;
        }
    }
}
