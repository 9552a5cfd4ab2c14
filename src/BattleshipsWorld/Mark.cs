/*
 * Holds a sprite renderer and an integer id for one mark.
 */
using UnityEngine;

namespace BattleshipsWorld
{
	public class Mark : MonoBehaviour
	{
		public SpriteRenderer sprite;
		public int id;
	}
}
