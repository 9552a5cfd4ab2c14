using UnityEngine;

namespace Bubbles
{
    /// <summary>
    /// Base of what a shot bubble can stick to, so the controller tells a bubble from the ceiling.
    /// </summary>
    public class WildCard : MonoBehaviour
    {
        public enum Type { bubble, ceiling }

        public Type type;
    }
}
