/*
 * Shows a placed piece's sprite. SetPiece must run before SetPos, because the position offset
 * reads the piece's size. SetPos shifts the object by 0.35 per extra cell right and down; a size
 * (3, 2) piece moves by (0.7, -0.35). Hide and Show toggle only the renderer.
 */
using UnityEngine;

namespace BattleshipsWorld
{
    public class Placed : MonoBehaviour
    {
        public SpriteRenderer sprite;
        public Transform anchor;
        public Transform spriteTransform;

        public ControllerWorld.Piece piece;

        public void SetPiece(ControllerWorld.Piece piece)
        {
            this.piece = piece;
            sprite.sprite = piece.sprite;
        }

        public void SetPos(Vector3 pos)
        {
            transform.position = pos + new Vector3((piece.size.x - 1.0f) * 0.35f, (piece.size.y - 1.0f) * -0.35f);
        }

        public void Hide()
        {
            sprite.enabled = false;
        }

        public void Show()
        {
            sprite.enabled = true;
        }
    }
}
