// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement,
// UnityEngine.Serialization): the built-in components and assets the scripts use. Nothing is drawn
// or heard; physics is the plain motion of shared/engine-notes.md, stepped in Engine.cs.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The box in world space, axis-aligned: centre and half extents.</summary>
        internal (Vector3 centre, Vector3 half) WorldBox()
        {
            var s = Vector3.Scale(size, transform.lossyScale);
            return (transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float motorTorque { get; set; }
        public float steerAngle { get; set; }
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        internal Vector3 Force;

        public void AddForce(Vector3 force) => Force += force;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }

        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh;
                if (mesh == null || mesh.vertices.Length == 0) return new Bounds(transform.position);
                var points = mesh.vertices.Select(transform.TransformPoint).ToArray();
                var min = new Vector3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
                var max = new Vector3(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z));
                return new Bounds((min + max) * 0.5f);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        /// <summary>
        /// These do nothing in this stub, while Unity computes the mesh's normals and tangents from
        /// its vertices and triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateTangents() { }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; }
        public Texture mainTexture { get; set; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            _pixels = new Color[width * height];
        }

        public FilterMode filterMode { get; set; }
        public void SetPixels(Color[] colors) => _pixels = (Color[])colors.Clone();
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        /// <summary>
        /// Apply does nothing in this stub, while in Unity it uploads the set pixels to the
        /// graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    /// <summary>Plays nothing aloud: isPlaying holds for the clip's length of unscaled time.</summary>
    public class AudioSource : Behaviour
    {
        private double _endsAt = double.MinValue;
        public AudioClip clip { get; set; }
        public bool isPlaying => clip != null && Engine.RealTime < _endsAt;
        public void Play() => _endsAt = Engine.RealTime + (clip?.length ?? 0);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Switches to the scene of that name at the end of the frame.</summary>
        public static void LoadScene(string name) => Engine.PendingScene = name;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is ignored here, while Unity uses it to load values saved under that name.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
