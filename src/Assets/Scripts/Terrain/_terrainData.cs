/*
 * Declares a record with a centre position, four corner positions, a height, a type and a centre
 * flag, plus four index and four UV fields.
 */
using UnityEngine;

namespace Assets.Scripts.Terrain
{
    public class PolyMeshData
    {
        public Vector3 CenterPosition;
        public Vector3 BottomLeft;
        public Vector3 TopLeft;
        public Vector3 TopRight;
        public Vector3 BottomRight;
        public float Height;
        /// <summary>
        /// Type starts at 0 and Center at false until a caller sets them.
        /// </summary>
        public int Type = 0;
        public bool Center = false;
        public int blIndex;
        public int tlIndex;
        public int trIndex;
        public int brIndex;
        public Vector2 blUv;
        public Vector2 tlUv;
        public Vector2 trUv;
        public Vector2 brUv;
    }
}

/// <summary>
/// Declared outside the namespace above, so it sits in the global namespace.
/// </summary>
public class _terrainData : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
