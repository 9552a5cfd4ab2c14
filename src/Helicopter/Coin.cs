/*
 * Marks this prop as a coin in Start, so Hit routes it to HitCoin.
 */
using System;
using UnityEngine;

namespace Helicopter
{
    public class Coin : Prop
    {
        private void Start()
        {
            type = Type.Coin;
        }
    }
}
