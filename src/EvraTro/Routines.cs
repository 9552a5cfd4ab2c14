using System;
using System.Collections;

namespace EvraTro
{
    /// <summary>
    /// Short name for Utils.ActionRoutine.
    /// </summary>
    public static class Routines
    {
        public static IEnumerator Do(float wait, Action action)
        {
            return Utils.ActionRoutine(wait, action);
        }
    }
}
