/*
 * Puzzle piece that acts only when pickable is set: in Awake it records its position for the hand,
 * in Start it counts itself, and a click passes it to Puzzle.
 */
using UnityEngine;

namespace Build
{
    public class Piece : MonoBehaviour
    {
        public bool pickable;
        public int id;

        private void Awake()
        {
            if (pickable)
            {
                Puzzle.piecePos = transform.position;
            }
        }
        private void Start()
        {
            if (pickable)
            {
                Puzzle.instance.AddPiece();
            }
        }

        private void OnMouseDown()
        {
            if (pickable)
            {
                Puzzle.instance.PickPiece(this);
            }
        }
    }
}
