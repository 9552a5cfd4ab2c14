/*
 * Marks this prop as Loading in Start, so touching it loads another area.
 */
using System;
using UnityEngine;

namespace Helicopter
{
    public class LoadingWall : Prop
    {
        private void Start()
        {
            type = Type.Loading;
        }
    }
}
