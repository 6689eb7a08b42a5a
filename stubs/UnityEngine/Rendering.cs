// Stand-in for Unity's Renderer, SpriteRenderer, MeshRenderer, Sprite, MeshFilter, Mesh, TextMesh, Texture2D,
// LightmapData and LightmapSettings: only the members this project calls (not Unity's code). Nothing is drawn;
// sizes and bounds are real.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public int lightmapIndex = -1;

        // World axis-aligned box of what it draws, placed by the transform; an empty box at the position when it draws nothing.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal Bounds LocalToWorld(Bounds local)
        {
            return Physics.TransformBox(transform, local.center, local.size);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds { get { return sprite != null ? LocalToWorld(sprite.bounds) : base.bounds; } }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? LocalToWorld(filter.sharedMesh.bounds) : base.bounds;
            }
        }
    }

    // A sprite of a size in world units, centred on its pivot. The host makes one with new Sprite(name, size).
    public class Sprite : Object
    {
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0f));
        }

        public Bounds bounds { get; private set; }
    }

    // A mesh is only its local bounds here: new Mesh { name = ..., bounds = new Bounds(center, size) }.
    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class LightmapData
    {
        public Texture2D lightmapFar;
        public Texture2D lightmapNear;
    }

    public static class LightmapSettings
    {
        static LightmapData[] current = new LightmapData[0];

        // As Unity, a copy each way: changing the array got does not change the settings.
        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])current.Clone(); }
            set { current = value != null ? (LightmapData[])value.Clone() : new LightmapData[0]; }
        }

        internal static void Reset()
        {
            current = new LightmapData[0];
        }
    }
}
