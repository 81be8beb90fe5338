// Stands in for Unity: Renderer, SpriteRenderer, MeshRenderer, MeshFilter, TextMesh, ParticleSystem, ParticleEmitter, Gizmos. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        Material _material;
        bool _instanced;

        public Material sharedMaterial
        {
            get { return _material; }
            set { _material = value; _instanced = false; }
        }

        // The first read makes this renderer its own copy of the shared material (a new one if none),
        // as Unity does; a material assigned here is used as is.
        public Material material
        {
            get
            {
                if (!_instanced)
                {
                    _material = _material != null ? new Material(_material) { name = _material.name + " (Instance)" } : new Material();
                    _instanced = true;
                }
                return _material;
            }
            set { _material = value; _instanced = true; }
        }

        // World box: the drawn shape's local box (see LocalBounds) scaled by the transform chain and
        // centred on the transform's position.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 scale = Vector3.one;
                for (Transform t = transform; t != null; t = t.parent)
                    scale = Vector3.Scale(scale, t.localScale);
                Vector3 size = Vector3.Scale(local.size, scale);
                size = new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z));
                return new Bounds(transform.position + Vector3.Scale(local.center, scale), size);
            }
        }

        // A unit box unless the renderer draws a sprite, a mesh or a text.
        internal virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.one);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds()
        {
            return sprite != null ? sprite.bounds : base.LocalBounds();
        }
    }

    public class MeshRenderer : Renderer
    {
        // A TextMesh on the object gives its text box; else the MeshFilter's mesh gives its box.
        internal override Bounds LocalBounds()
        {
            TextMesh text = GetComponent<TextMesh>();
            if (text != null) return text.LocalBounds();
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
            return base.LocalBounds();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // Reading mesh with none set makes an empty one.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) sharedMesh = new Mesh();
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public float characterSize = 1f;

        // The text's box before scaling: one em is characterSize (times fontSize / 10 when a font size
        // is set); a character is half an em wide and a line one em tall.
        internal Bounds LocalBounds()
        {
            float em = characterSize * (fontSize > 0 ? fontSize / 10f : 1f);
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = System.Math.Max(longest, l.Length);
            return new Bounds(Vector3.zero, new Vector3(longest * em * 0.5f, lines.Length * em, 0f));
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        // withChildren also plays the particle systems of the child objects.
        public void Play(bool withChildren = true)
        {
            foreach (var p in Family(withChildren)) p.isPlaying = true;
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    // The legacy emitter: emits while emit is true.
    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    // Editor drawing: the calls are accepted and draw nothing.
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
