using System.Collections.Generic;
using EvraTro;
using UnityEngine;

namespace Bubbles
{
    /// <summary>
    /// Bubble shooter. The level's bubbles hang in a square grid under the ceiling. Tapping a bubble
    /// shoots the cannon's bubble at it, and tapping the cannon shoots it straight up. A shot sticks
    /// next to what it hits, three or more of one colour pop, and what no longer hangs from the top
    /// row falls. An empty board wins; a fixed order running out first loses.
    /// </summary>
    public class Controller : Level
    {
        public Config[] levels;
        /// <summary>
        /// Indexed by bubble id.
        /// </summary>
        public Sprite[] sprites;

        [Header("References")]
        public GameObject bubblePrefab;
        /// <summary>
        /// Parent of every bubble, placed at the centre of the top-left cell.
        /// </summary>
        public Transform bubblesParent;
        public Canon canon;

        [Header("Values")]
        public float cellSize = 1;
        public float shotSpeed = 10;
        public int pointsBubble = 10;

        [Header("Sounds")]
        public AudioClip shotSound;
        public AudioClip winSound;

        public int selectedLevel;

        Config config;
        /// <summary>
        /// Indexed [column, row], with row 0 under the ceiling.
        /// </summary>
        Bubble[,] grid;
        int orderIndex;
        Bubble loaded, shot;
        Rigidbody2D shotBody;

        private void Awake()
        {
            Bubble.controller = this;
            Canon.controller = this;
        }

        protected override void Start2()
        {
            // Progress counts won levels; once all are won the last one is replayed.
            selectedLevel = Mathf.Min(ManagerUser.UserInfo.bubble_completed_levels, levels.Length - 1);
            config = levels[selectedLevel];
            orderIndex = 0;
            grid = new Bubble[config.grid.x, config.grid.y];

            for (int y = 0; y < config.grid.y; y++)
            {
                for (int x = 0; x < config.grid.x; x++)
                {
                    // Int2dArray is indexed (row, column).
                    int id = config.grid[y, x];
                    if (id != -1)
                        Place(NewBubble(id, CellPosition(x, y)), x, y);
                }
            }

            LoadCannon();
        }

        protected override void Restart2()
        {
            // Destroy is deferred to the end of the frame, so childCount holds during the loop.
            for (int i = 0; i < bubblesParent.childCount; i++)
                Destroy(bubblesParent.GetChild(i).gameObject);
            loaded = shot = null;
            Start2();
        }

        Bubble NewBubble(int id, Vector3 position)
        {
            Bubble bubble = Instantiate(bubblePrefab, position, Quaternion.identity, bubblesParent).GetComponent<Bubble>();
            bubble.id = id;
            bubble.spriteRenderer.sprite = sprites[id];
            bubble.Appear(0);
            return bubble;
        }

        void Place(Bubble bubble, int x, int y)
        {
            bubble.x = x;
            bubble.y = y;
            bubble.placed = true;
            grid[x, y] = bubble;
        }

        Vector3 CellPosition(int x, int y) => bubblesParent.position + new Vector3(x * cellSize, -y * cellSize);

        void LoadCannon()
        {
            int id;
            if (config.fixedOrder)
            {
                // Bubbles left on the board with the order used up lose the level.
                if (orderIndex >= config.order.Length)
                {
                    End(false);
                    return;
                }
                id = config.order[orderIndex++];
            }
            else
            {
                // Only colours still on the board, so every shot can still make a group.
                List<int> ids = new List<int>();
                foreach (Bubble bubble in grid)
                {
                    if (bubble != null && !ids.Contains(bubble.id))
                        ids.Add(bubble.id);
                }
                id = ids[Random.Range(0, ids.Count)];
            }
            loaded = NewBubble(id, canon.transform.position);
        }

        public void OnBubbleUp(Bubble bubble)
        {
            // Only bubbles on the board are targets, not the loaded or flying one.
            if (bubble.placed)
                Shoot(bubble.transform.position);
        }

        public void OnCannonUp(Canon canon)
        {
            Shoot(canon.transform.position + Vector3.up);
        }

        void Shoot(Vector3 target)
        {
            // Nothing is loaded while a shot flies or once the level is over.
            if (loaded == null)
                return;

            shot = loaded;
            loaded = null;
            ManagerSound.PlayEffect(shotSound);
            shot.Shot();
            // Bubbles carry no body of their own (Fall adds one), so the shot gets one to fly.
            shotBody = shot.gameObject.AddComponent<Rigidbody2D>();
            shotBody.gravityScale = 0;
            shotBody.velocity = (target - shot.transform.position).normalized * shotSpeed;
        }

        public void OnBubbleCollisionEnter(Bubble bubble, Collision2D collision)
        {
            WildCard hit = collision.gameObject.GetComponent<WildCard>();
            // Only the flying shot sticks, and only to a bubble or the ceiling; walls bounce it.
            if (bubble != shot || hit == null)
                return;

            // Stopped at once, because the body goes only at the end of the frame.
            shotBody.velocity = Vector2.zero;
            Destroy(shotBody);
            shot = null;

            // The free cell nearest to the shot among the top row (ceiling) or the cells around
            // the bubble hit.
            List<Vector2Int> cells = new List<Vector2Int>();
            if (hit.type == WildCard.Type.ceiling)
            {
                for (int x = 0; x < grid.GetLength(0); x++)
                    cells.Add(new Vector2Int(x, 0));
            }
            else
            {
                Bubble other = (Bubble)hit;
                cells = Neighbours(other.x, other.y);
            }

            Vector2Int cell = new Vector2Int(-1, -1);
            float nearest = float.MaxValue;
            foreach (Vector2Int c in cells)
            {
                float distance = Vector3.Distance(bubble.transform.position, CellPosition(c.x, c.y));
                if (grid[c.x, c.y] == null && distance < nearest)
                {
                    cell = c;
                    nearest = distance;
                }
            }

            // No room next to what it hit: the bubbles have reached the bottom.
            if (cell.x == -1)
            {
                End(false);
                return;
            }

            bubble.transform.position = CellPosition(cell.x, cell.y);
            Place(bubble, cell.x, cell.y);

            List<Bubble> group = Connected(new List<Bubble> { bubble }, true);
            if (group.Count >= 3)
            {
                for (int i = 0; i < group.Count; i++)
                {
                    grid[group[i].x, group[i].y] = null;
                    group[i].Pop(0.1f * i);
                }
                AddScore(group.Count * pointsBubble);
                Answer(true);
                Wallet.instance.StarsExplosion(42, bubble.transform.position);
                DropLoose();
            }

            if (BoardEmpty())
                Win();
            else
                LoadCannon();
        }

        /// <summary>
        /// Bubbles that no longer reach row 0 through their neighbours fall.
        /// </summary>
        void DropLoose()
        {
            List<Bubble> top = new List<Bubble>();
            for (int x = 0; x < grid.GetLength(0); x++)
            {
                if (grid[x, 0] != null)
                    top.Add(grid[x, 0]);
            }
            List<Bubble> hanging = Connected(top, false);

            for (int x = 0; x < grid.GetLength(0); x++)
            {
                for (int y = 0; y < grid.GetLength(1); y++)
                {
                    if (grid[x, y] != null && !hanging.Contains(grid[x, y]))
                    {
                        grid[x, y].Fall();
                        grid[x, y] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Grows found with every bubble reached through neighbours, of the same id when sameId.
        /// </summary>
        List<Bubble> Connected(List<Bubble> found, bool sameId)
        {
            for (int i = 0; i < found.Count; i++)
            {
                foreach (Vector2Int c in Neighbours(found[i].x, found[i].y))
                {
                    Bubble next = grid[c.x, c.y];
                    if (next != null && !found.Contains(next) && (!sameId || next.id == found[i].id))
                        found.Add(next);
                }
            }
            return found;
        }

        /// <summary>
        /// The cells left, right, above and below that lie on the grid.
        /// </summary>
        List<Vector2Int> Neighbours(int x, int y)
        {
            List<Vector2Int> cells = new List<Vector2Int>();
            if (x > 0) cells.Add(new Vector2Int(x - 1, y));
            if (x < grid.GetLength(0) - 1) cells.Add(new Vector2Int(x + 1, y));
            if (y > 0) cells.Add(new Vector2Int(x, y - 1));
            if (y < grid.GetLength(1) - 1) cells.Add(new Vector2Int(x, y + 1));
            return cells;
        }

        bool BoardEmpty()
        {
            foreach (Bubble bubble in grid)
            {
                if (bubble != null)
                    return false;
            }
            return true;
        }

        void Win()
        {
            ManagerSound.PlayEffect(winSound);
            // Only winning the newest level moves progress on; replays leave it.
            if (selectedLevel == ManagerUser.UserInfo.bubble_completed_levels)
            {
                ManagerUser.UserInfo.bubble_completed_levels++;
                ManagerUser.DataSave();
            }
            // The last pops play before the level ends.
            StartCoroutine(Utils.ActionRoutine(1, () => End(true)));
        }
    }
}
