/*
 * Groups terrain settings: a seed, several scales and multipliers, two spacings, a road sine value
 * and a 2D offset, with no logic of its own.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Terrain
{
    /// <summary>
    /// [Serializable] lets Unity save this plain class as a nested field.
    /// </summary>
    [Serializable]
    public class Noise
    {
        public int Seed;
        public float Scale;
        public float VerticalScale;
        public float HeightMultiplier;
        public float HorizontalSpacing;
        public float VerticalSpacing;
        public float RoadSine;
        public float OverlayScale;
        public float OverlayMultiplier;
        public float RoadMultiplier;
        public float SecondOverlayScale;
        public float SecondOverlayMultiplier;
        public Vector2 Offset;
    }
}
