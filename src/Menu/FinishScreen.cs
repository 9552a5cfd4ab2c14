using UnityEngine;

namespace Menu
{
    /// <summary>
    /// Shown over a finished level. Main sets the level before loading it.
    /// </summary>
    public class FinishScreen : MonoBehaviour
    {
        public static Level level;

        public void Restart()
        {
            level.Restart();
            Destroy(gameObject);
        }
    }
}
