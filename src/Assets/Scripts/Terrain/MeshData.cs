/*
 * Plain data record pairing a vertex position and UV with an integer index.
 */
using UnityEngine;

namespace Assets.Scripts.Terrain
{
    public class MeshData
    {
        public Vector3 Position;
        public Vector2 Uv;
        public int Index;
    }
}
