/*
 * Marks this prop as an enemy in Start, so hits reach HitEnemy.
 */
using System;
using UnityEngine;

namespace Helicopter
{
    public class Enemy : Prop
    {
        private void Start()
        {
            type = Type.Enemy;
        }
    }
}
