/*
 * Serializable grid of wall flags with start and end cells, stored as JSON through JsonUtility.
 * Horizontal walls fill width by (height + 1) slots and vertical walls (width + 1) by height, each
 * flattened row by row. Save writes into Resources/Maze under the data path. Load reads either a
 * given TextAsset or that folder through Resources.
 */
using System;
using System.IO;
using UnityEngine;

namespace Maze
{
    [Serializable]
    public class Maze
    {
        /// <summary>
        /// Static, so JsonUtility leaves it out of the saved data.
        /// </summary>
        public static string SAVE_PATH = Application.dataPath + "/" + "Resources/Maze";

        public int width;
        public int height;

        public bool[] horizontals;
        public bool[] verticals;

        public int startX;
        public int startY;

        public int endX;
        public int endY;

        public Maze(int width, int height)
        {
            this.width = width;
            this.height = height;
            // Horizontal row y is the edge below cell row y, so y = height is the top edge;
            // verticals hold width + 1 edges per row.
            horizontals = new bool[width * (height + 1)];
            verticals = new bool[(width + 1) * height];                    

            for (int x = 0; x < width; x++)
            {
                SetHorizontal(x, height, true);
            }
            for (int y = 0; y < height; y++)
            {
                SetVertical(width, y, true);
            }

            // Every wall starts closed. The first two loops cover the top edge and the vertical
            // column at index width, which this loop does not reach.
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    SetHorizontal(x, y, true);
                    SetVertical(x, y, true);
                }
            }
        }

        public void Save(string filename = "default_maze_name")
        {
            string path = SAVE_PATH + "/" + filename + ".json";
            string json = JsonUtility.ToJson(this, true);
            Debug.Log("Savig file into: " + path);
            Debug.Log("File content(json): " + json);
            File.WriteAllText(path, json);
        }

        public static Maze Load(TextAsset ta)
        {
            Debug.Log("Maze: Loading level..." + ta.name);
            return JsonUtility.FromJson<Maze>(ta.text);
        }

        /// <summary>
        /// Checks for the file on disk but reads it through Resources.Load, stores the name in
        /// PlayerPrefs under previous_maze, and returns null when no file exists.
        /// </summary>
        public static Maze Load(string filename)
        {
            Debug.Log("Loading maze: " + filename);
            Debug.Log(Application.dataPath);
            string path = SAVE_PATH + "/" + filename + ".json";
            if (File.Exists(path))
            {
                TextAsset ta = Resources.Load<TextAsset>("Maze/" + filename);
                Maze maze = JsonUtility.FromJson<Maze>(ta.text);
                PlayerPrefs.SetString("previous_maze", filename);
                return maze;
            }
            else
            {
                Debug.LogError("File <" + filename + "> not found.");
                return null;
            }
        }

        #region Horizontal and Vertical
        public void SetHorizontal(int x, int y, bool value)
        {
            // Index is x + width*y; in a 10-wide maze, (3, 2) is slot 23.
            horizontals[x + width*y] = value;
        }

        public bool GetHorizontal(int x, int y)
        {
            return horizontals[x + width*y];
        }

        public void SetVertical(int x, int y, bool value)
        {
            // x = -1 is stored in the column at index width, so a caller can ask for the wall left
            // of column 0; in a 10-wide maze, (-1, 2) is slot 10 + 11*2 = 32.
            if (x == -1)
                x = width;
            verticals[x + (width+1)*y] = value;
        }

        public bool GetVertical(int x, int y)
        {
            if (x == -1)
                x = width;
            return verticals[x + (width+1)*y];
        }
        #endregion

        public void Print()
        {
            string json = JsonUtility.ToJson(this, true);
            Debug.Log("Maze content(json): " + json);
        }
    }
}
