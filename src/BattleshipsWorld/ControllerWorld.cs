using EvraTro;
using UnityEngine;

namespace BattleshipsWorld
{
    /// <summary>
    /// Free placement on the world board: a piece chosen in the panel is set with its top-left
    /// corner on the tapped cell. Placing every copy of every piece wins.
    /// </summary>
    public class ControllerWorld : Level
    {
        [System.Serializable]
        public class Piece
        {
            public Sprite sprite;
            /// <summary>
            /// Cells across (x) and down (y).
            /// </summary>
            public Vector2Int size;
            public int amount;
        }

        public Piece[] pieces;
        public Vector2Int boardSize = new Vector2Int(10, 10);

        [Header("References")]
        public Board board;
        public Panel panel;
        public GameObject placedPrefab;

        [Header("Sounds")]
        public AudioClip placeSound;

        Piece selected;
        /// <summary>
        /// Copies left to place, per piece.
        /// </summary>
        int[] left;
        /// <summary>
        /// Covered cells, indexed [row, column] like the board.
        /// </summary>
        bool[,] used;
        int downX, downY;

        protected override void Start2()
        {
            board.Init(this, boardSize);
            // Mode 1 is the normal panel, with counts starting at each piece's amount.
            panel.Fill(pieces, 1, false);
            panel.controller = this;
            panel.selectable = true;

            selected = null;
            left = new int[pieces.Length];
            for (int i = 0; i < pieces.Length; i++)
                left[i] = pieces[i].amount;
            used = new bool[boardSize.y, boardSize.x];
        }

        protected override void Restart2()
        {
            // The board never enables a cleared cell again, so the scene starts over.
            ManagerScenes.ReloadScene();
        }

        public void SelectPanelEntry(Piece piece)
        {
            selected = piece;
        }

        public void BoardDown(Board board, int y, int x)
        {
            downX = x;
            downY = y;
        }

        /// <summary>
        /// A press and release on the same cell places the selected piece there, when a copy is
        /// left and it fits on free cells.
        /// </summary>
        public void BoardUp(Board board, int y, int x)
        {
            int i = System.Array.IndexOf(pieces, selected);
            if (x != downX || y != downY || i == -1 || left[i] == 0 || !Fits(selected, x, y))
                return;

            Placed placed = Instantiate(placedPrefab, board.placementTransform).GetComponent<Placed>();
            placed.SetPiece(selected);
            placed.SetPos(board.GetCellPosition(x, y));

            // Rows grow downward, so the piece covers size.y rows from y down.
            for (int row = y; row < y + selected.size.y; row++)
            {
                for (int column = x; column < x + selected.size.x; column++)
                {
                    used[row, column] = true;
                    board.Clear(column, row);
                }
            }

            panel.SubPlacement(selected);
            left[i]--;
            ManagerSound.PlayEffect(placeSound);

            foreach (int copies in left)
            {
                if (copies > 0)
                    return;
            }

            Answer(true);
            Wallet.instance.StarsExplosion(42, placed.transform.position);
            StartCoroutine(Utils.ActionRoutine(1, () => End(true)));
        }

        bool Fits(Piece piece, int x, int y)
        {
            if (x + piece.size.x > boardSize.x || y + piece.size.y > boardSize.y)
                return false;

            for (int row = y; row < y + piece.size.y; row++)
            {
                for (int column = x; column < x + piece.size.x; column++)
                {
                    if (used[row, column])
                        return false;
                }
            }
            return true;
        }
    }
}
