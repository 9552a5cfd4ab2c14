/*
 * Marks its object as a ceiling of WildCard type on Start.
 */
using UnityEngine;

namespace Bubbles
{
    public class Ceiling : WildCard {
        void Start()
        {
            type = Type.ceiling;
        }
    }
}
