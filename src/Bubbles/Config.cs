/*
 * A level asset with a name, a fixedOrder flag, a grid built by Int2dArray(8, 9, -1), and an order
 * array that starts empty.
 */
using UnityEngine;

namespace Bubbles
{
	// Data holder that defines the level
	[CreateAssetMenu(fileName = "Bubbles level", menuName = "Bubbles level")]
	public class Config : ScriptableObject
	{
		[Header("Fixed cannon bubbles order")]
		public bool fixedOrder = false;
        public string name = "Level name";
        public Int2dArray grid = new Int2dArray(8, 9, -1);
        public int[] order = new int[0];
	}
}
