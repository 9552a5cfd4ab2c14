using System.Collections;
using EvraTro;
using UnityEngine;

namespace Build
{
    /// <summary>
    /// Ship building puzzle. Each tapped loose piece glides onto the puzzle's fixed piece with the
    /// same id; the last one completes the ship, which is saved as built.
    /// </summary>
    public class Controller : Level
    {
        public Hand hand;
        /// <summary>
        /// Pickable pieces of the current puzzle, written by Puzzle.AddPiece.
        /// </summary>
        public int pieces;

        public GameObject[] puzzles;
        public Transform puzzleParent;
        public float pieceTime = 0.3f;

        [Header("Sounds")]
        public AudioClip pieceSound;

        public int selectedPuzzle;

        GameObject puzzle;
        int placed;

        private void Awake()
        {
            Puzzle.controller = this;
        }

        protected override void Start2()
        {
            // The first ship not built yet, or any once all are.
            selectedPuzzle = Random.Range(0, puzzles.Length);
            for (int i = 0; i < puzzles.Length; i++)
            {
                if (!ManagerUser.UserInfo.build_completed_ships.Contains(i))
                {
                    selectedPuzzle = i;
                    break;
                }
            }

            placed = 0;
            puzzle = Instantiate(puzzles[selectedPuzzle], puzzleParent);
        }

        protected override void Restart2()
        {
            StartCoroutine(RestartRoutine());
        }

        /// <summary>
        /// The new puzzle waits until the old one is gone: its OnDestroy clears Puzzle.instance,
        /// which would leave the new puzzle's pieces without it.
        /// </summary>
        IEnumerator RestartRoutine()
        {
            Destroy(puzzle);
            while (puzzle != null)
                yield return null;
            Start2();
        }

        public void PickPiece(Transform piece, int id)
        {
            Piece target = null;
            foreach (Piece p in Puzzle.instance.GetComponentsInChildren<Piece>())
            {
                if (!p.pickable && p.id == id)
                {
                    target = p;
                    break;
                }
            }

            // Not pickable from now on, so a second tap cannot count it twice.
            piece.GetComponent<Piece>().pickable = false;
            StartCoroutine(PlaceRoutine(piece, target.transform.position));
        }

        IEnumerator PlaceRoutine(Transform piece, Vector3 to)
        {
            Vector3 from = piece.position;
            yield return Utils.ActionLoopRoutine(pieceTime, t => piece.position = Vector3.Lerp(from, to, t));

            ManagerSound.PlayEffect(pieceSound);
            placed++;

            if (placed == pieces)
            {
                if (!ManagerUser.UserInfo.build_completed_ships.Contains(selectedPuzzle))
                    ManagerUser.UserInfo.build_completed_ships.Add(selectedPuzzle);
                ManagerUser.DataSave();

                Answer(true);
                Wallet.instance.StarsExplosion(42, puzzle.transform.position);
                StartCoroutine(Utils.ActionRoutine(1, () => End(true)));
            }
        }
    }
}
