/*
 * Serializable record pairing an integer Id with an IntVector2 Direction, both kept by Unity
 * serialization.
 */
using UnityEngine;
using System;
using Assets.Scripts.Gameplay;

namespace Assets.Scripts.Gearbox
{
    [Serializable]
    public struct GearNeighbors
    {
        public int Id;

        [SerializeField]
        public IntVector2 Direction;
    }
}
