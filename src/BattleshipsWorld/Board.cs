/*
 * Builds a grid of clickable cell objects laid over a sprite's bounds, keeps them in a row-first
 * array, and passes each cell's press and release on to the owning controller. Init must run
 * before any other method, since it creates the array, stores the size and controller, and sets up
 * the coordinate labels. The Clear methods switch off cell colliders so those cells stop taking
 * clicks, and the rest play named animator states or destroy the board.
 */
using System;
using UnityEngine;

namespace BattleshipsWorld
{
    public class Board : MonoBehaviour
    {
        public GameObject cellPrefab;
        public Transform gridTransform, placementTransform, markTransform;

        [Header("Coordinates")]

        public Vector3 offsetHorizontal;
        public Vector3 offsetVertical;
        public Coordinates coordinatesHorizontal, coordinatesVertical;
        public SpriteRenderer playarea;

        public Animator animator;

        /// <summary>
        /// Init splits these on single spaces, giving one label per entry, and passes them with the
        /// column or row count to the coordinate objects.
        /// </summary>
        public string chainHorizontal = "A B C D E F G H I J K L M N O P Q R S T";
        public string chainVertical = "A B C D E F G H I J K L M N O P Q R S T";

        /// <summary>
        /// Indexed [y, x], row first; row 0 is the top row.
        /// </summary>
        GameObject[,] cells;

        ControllerWorld controller;

        Vector3 cellSize;
        Vector2Int size;

        public void Init(ControllerWorld controller, Vector2Int size)
        {
            var playareaSize = playarea.bounds.size;
            // Each cell gets an equal share of the sprite bounds; a 10 by 5 area in a 10 by 10
            // grid gives cells 1 wide and 0.5 tall.
            var cellSize = new Vector2(playareaSize.x / size.x, playareaSize.y / size.y);

            var cellScale = new Vector3(0.7209539f, 0.6755539f);

            var bottomLeftCorner = playarea.bounds.min;
            // Despite the name, the start point ends at the centre of the top-left cell: with
            // height 5 and cell height 0.5, y rises by 4.75 and x by 0.5.
            bottomLeftCorner.y += playareaSize.y - 0.5f * cellSize.y;
            bottomLeftCorner.x += 0.5f * cellSize.x;
            this.cells = new GameObject[size.y, size.x];
            for (var y = 0; y < size.y; y++)
            {
                for (var x = 0; x < size.x; x++)
                {
                    // Fresh copies per iteration, so each lambda keeps its own indices instead of
                    // the shared loop variables.
                    var capturedY = y;
                    var capturedX = x;

                    var cell = Instantiate(cellPrefab, this.gridTransform);
                    cell.transform.localScale = cellScale;
                    this.cells[y, x] = cell;
                    // Columns step right and rows step down from that top-left centre.
                    cell.transform.position = bottomLeftCorner + new Vector3(cellSize.x * x, -cellSize.y * y);
                    cell.name = "Cell " + y + ", " + x;
                    var action = cell.GetComponent<ActionOnMouse>();
                    action.x = x;
                    action.y = y;
                    action.actionDown = () => this.CellDown(capturedY, capturedX);
                    action.actionUp = () => this.CellUp(capturedY, capturedX);
                }
            }

            this.size = size;
            this.cellSize = cellSize;
            this.controller = controller;

            this.coordinatesHorizontal.Init(size.x, chainHorizontal.Split(' '), this.offsetHorizontal);
            this.coordinatesVertical.Init(size.y, chainVertical.Split(' '), this.offsetVertical);
        }

        public Vector3 GetCellPosition(int x, int y) => cells[y, x].transform.position;
        public Vector3 GetCellSize() => cellSize;

        public void Clear(int[,] m)
        {
            for (var y = 0; y < size.y; y++)
            {
                for (var x = 0; x < size.x; x++)
                {
                    if (cells[y, x] != null)
                    {
                        // Only cells whose entry in m is zero lose their collider; nonzero entries
                        // leave it as it is, so nothing is re-enabled here.
                        if(m[y , x] == 0)
                            cells[y, x].GetComponent<Collider2D>().enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Takes x before y, unlike CellDown and CellUp.
        /// </summary>
        public void Clear(int x, int y)
        {
            cells[y, x].GetComponent<Collider2D>().enabled = false;
        }

        public void ClearAll()
        {
            for (var y = 0; y < size.y; y++)
            {
                for (var x = 0; x < size.x; x++)
                {
                    if (cells[y, x] != null)
                    {
                        cells[y, x].GetComponent<Collider2D>().enabled = false;
                    }
                }
            }
        }

        public void CellDown(int y, int x) => controller.BoardDown(this, y, x);
        
        public void CellUp(int y, int x) => controller.BoardUp(this, y, x);

        public void In() => animator.Play("In");
        public void Out() => animator.Play("Out");

        public void DuoStart() => animator.Play("DuoStart");
        public void DuoFinishPlacement() => animator.Play("DuoFinishPlacement");
        public void DuoIn() => animator.Play("DuoIn");
        public void DuoOut() => animator.Play("DuoOut");
        public void DuoFinish() => animator.Play("DuoFinish");    

        public void Destroy() => Destroy(gameObject);
    }
}
