/*
 * Serializable pair of integer coordinates held in public X and Y fields.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Gameplay
{
    [Serializable]
    public struct IntVector2
    {
        public int X;

        public int Y;
    }
}
