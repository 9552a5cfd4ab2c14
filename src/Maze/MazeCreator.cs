using System.Collections.Generic;
using UnityEngine;

namespace Maze
{
    /// <summary>
    /// Loads a level into Controller.maze and builds one Line per wall place, shown where the wall
    /// is set.
    /// </summary>
    public class MazeCreator : MonoBehaviour
    {
        public Controller controller;
        public GameObject linePrefab;
        public Transform linesParent;

        List<GameObject> lines = new List<GameObject>();

        /// <summary>
        /// Public because Controller.Restart2 calls it to clear the built level. As the engine
        /// message it finds no lines yet.
        /// </summary>
        public void Awake()
        {
            foreach (GameObject line in lines)
                Destroy(line);
            lines.Clear();
            controller.mazeLoaded = false;
        }

        public void SelectLevel(int i)
        {
            Maze maze = Controller.maze = Maze.Load(controller.levels[i]);

            // The player's cell (x, y) sits at (x - width / 2, y - height / 2 + 0.5), so a
            // horizontal line y, the bottom of cell y, lies half a cell below that.
            for (int x = 0; x < maze.width; x++)
            {
                for (int y = 0; y <= maze.height; y++)
                {
                    Vector3 pos = new Vector3(x - maze.width / 2, y - maze.height / 2, 0f);
                    AddLine(maze, x, y, false, pos);
                }
            }

            // A vertical line x is the right side of cell x. Column width holds the left edge (the
            // maze reads x -1 there), so it is drawn left of cell 0.
            for (int x = 0; x <= maze.width; x++)
            {
                for (int y = 0; y < maze.height; y++)
                {
                    int column = x == maze.width ? -1 : x;
                    Vector3 pos = new Vector3(column - maze.width / 2 + 0.5f, y - maze.height / 2 + 0.5f, 0f);
                    AddLine(maze, x, y, true, pos);
                }
            }

            controller.mazeLoaded = true;
            controller._Start2();
        }

        void AddLine(Maze maze, int x, int y, bool vertical, Vector3 pos)
        {
            // The prefab lies horizontal; vertical lines turn a quarter.
            Quaternion rotation = vertical ? Quaternion.Euler(0, 0, 90) : Quaternion.identity;
            GameObject go = Instantiate(linePrefab, pos, rotation, linesParent);
            // Instantiate has run the line's Awake, which SetReferences needs.
            go.GetComponent<Line>().SetReferences(maze, x, y, vertical, vertical ? maze.GetVertical(x, y) : maze.GetHorizontal(x, y));
            lines.Add(go);
        }
    }
}
