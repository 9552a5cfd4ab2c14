/*
 * Maze wall segment for editing. While the static editing flag is on, dragging with the left mouse
 * button held across it toggles its sprite. The sprite's visibility is then written back to the
 * maze as the wall's presence, vertical or horizontal by the vertical flag.
 */
using UnityEngine;

namespace Maze
{
    public class Line : MonoBehaviour
    {
        private SpriteRenderer sr;
        private Maze maze;
        public bool vertical;
        public int x, y; 

        private void Awake() 
        { 
            sr = GetComponent<SpriteRenderer>();
        }

        private void Start() 
        {

        }

        private void OnMouseEnter() 
        {
            // OnMouseEnter fires once per entry, so a drag toggles each segment once per pass.
            if (Input.GetMouseButton(0) && editing)
            {
                print("Mouse over: (" + x + " , " + y + ") " + (vertical ? "vertical" : "horizontal"));
                ToggleLine();
            }
        }

        private void ToggleLine()
        {
            sr.enabled = !sr.enabled;
            UpdateMaze();
        }

        /// <summary>
        /// Needs Awake to have cached the SpriteRenderer first; the initial visibility is not
        /// written to the maze.
        /// </summary>
        public void SetReferences(Maze maze, int x, int y, bool vertical, bool enabled)
        {
            this.maze = maze;
            this.x = x;
            this.y = y;
            this.vertical = vertical;
            this.sr.enabled = enabled;
        }

        public void UpdateMaze()
        {
            if (vertical)
            {
                maze.SetVertical(x, y, sr.enabled);
            }
            else
            {
                maze.SetHorizontal(x, y, sr.enabled);
            }
        }

        /// <summary>
        /// Static, so one switch turns editing on or off for every Line.
        /// </summary>
        public static bool editing = false;
    }
}
