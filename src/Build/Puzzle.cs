/*
 * Scene-wide puzzle hub reached through the static instance. Pickable pieces register in their
 * Start, which relies on this Awake having set instance first, and a click on one hides the hand
 * and passes the piece's transform and id to the static controller.
 */
using UnityEngine;

namespace Build
{
    public class Puzzle : MonoBehaviour
    {
        public int piecesCounter;

        public static Controller controller;
        public static Puzzle instance;
        public static Vector3 piecePos;

        private void Awake()
        {
            instance = this;
            piecesCounter = 0;
        }

        private void Start()
        {
            print("Puzzle Start: " + gameObject.name);
            controller.hand.gameObject.SetActive(true);
            // piecePos holds the position of whichever pickable piece ran Awake last, so the hand
            // is aimed at that piece.
            controller.hand.Click(Camera.main.WorldToScreenPoint(piecePos));
        }

        private void OnDestroy()
        {
            instance = null;
        }

        public void AddPiece()
        {
            piecesCounter++;
            controller.pieces = piecesCounter;
        }

        public void PickPiece(Piece piece)
        {
            controller.hand.gameObject.SetActive(false);
            controller.PickPiece(piece.transform, piece.id);
        }
    }
}
