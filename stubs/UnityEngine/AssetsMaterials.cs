// Stands in for Unity: Material, Shader, Texture, Texture2D, Sprite, Mesh, TextAsset, ScriptableObject. They keep their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // Every name finds a shader of that name.
        public static Shader Find(string name)
        {
            // Unity's Shader.Find gives null for a shader it cannot find, but this one never
            // fails.
            return new Shader { name = name };
        }
    }

    // Keeps the properties set on it, by name.
    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }

        /// <summary>
        /// The shader argument is dropped and the material keeps no shader, while a Unity material
        /// is built on the shader it is given.
        /// </summary>
        public Material(Shader shader) { }

        // A copy of source's properties.
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }

        /// <summary>
        /// SetPixel and Apply keep nothing here, so the texture holds no pixels, whereas in Unity
        /// they write and upload pixel data.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Rect rect;
        // In pixels from the rect's bottom left corner.
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        // pivot is given as a fraction of the rect (0.5, 0.5 = centre), as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }

        // The sprite's box in its own units, placed around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    // Array members hand out copies and take copies, as in Unity; setting vertices recomputes the bounds.
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        Vector2[] _uv2 = new Vector2[0];
        int[] _triangles = new int[0];
        public Bounds bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])_uv2.Clone(); } set { _uv2 = (Vector2[])value.Clone(); } }
        /// <summary>
        /// Triangles are taken here without checking that their indices point at existing vertices,
        /// while Unity rejects out-of-range indices with an error.
        /// </summary>
        public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _uv = new Vector2[0];
            _uv2 = new Vector2[0];
            _triangles = new int[0];
            bounds = default(Bounds);
        }

        /// <summary>
        /// No normals are computed or kept here, unlike Unity.
        /// </summary>
        public void RecalculateNormals() { }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = default(Bounds); return; }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (Vector3 v in _vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) / 2f, max - min);
        }

        public void Optimize() { }
    }

    public class TextAsset : Object
    {
        string _text;

        public TextAsset(string text) { _text = text; }

        public string text { get { return _text; } }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
