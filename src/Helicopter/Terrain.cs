/*
 * Marks this prop as terrain in Start; Hit routes it to HitTerrain.
 */
using System;
namespace Helicopter
{
    public class Terrain : Prop
    {
        private void Start()
        {
            type = Type.Terrain;
        }
    }
}
