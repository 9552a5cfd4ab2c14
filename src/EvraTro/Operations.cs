using UnityEngine;

namespace EvraTro
{
    /// <summary>
    /// x + y = z.
    /// </summary>
    public class Operation
    {
        public int x, y, z;
    }

    /// <summary>
    /// Random operations for the number games.
    /// </summary>
    public static class Operations
    {
        public static Operation Addition(int minResult, int maxResult)
        {
            return Addition(minResult, maxResult, 0, maxResult);
        }

        /// <summary>
        /// z in [minResult, maxResult]; x in [minFirst, maxFirst] as far as z allows, so that
        /// x and y are never negative.
        /// </summary>
        public static Operation Addition(int minResult, int maxResult, int minFirst, int maxFirst)
        {
            var op = new Operation();
            op.z = Random.Range(minResult, maxResult + 1);
            op.x = Random.Range(Mathf.Clamp(minFirst, 0, op.z), Mathf.Clamp(maxFirst, 0, op.z) + 1);
            op.y = op.z - op.x;
            return op;
        }
    }
}
