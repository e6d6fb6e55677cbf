// Stand-in for the Unity engine (rendering: Renderer, Material, Shader, Mesh, Texture, Sprite, TextMesh, Graphics, QualitySettings, Gizmos): keeps what is set, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>How a texture is filtered when sampled.</summary>
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
    }

    /// <summary>How a texture repeats outside 0..1.</summary>
    public enum TextureWrapMode
    {
        Repeat = 0,
    }

    /// <summary>Pixel formats of a Texture2D.</summary>
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    /// <summary>Pixel formats of a RenderTexture.</summary>
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    /// <summary>A shader, known by name; property names map to ids.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
            // This stub always returns a new shader carrying the given name, even for a name that
            // no shader has, whereas Unity's Shader.Find returns null when the shader is not
            // found.
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out var id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }
    }

    /// <summary>A material: a shader and the property values set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();
        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        private readonly Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.vectors) vectors[p.Key] = p.Value;
            foreach (var p in source.matrices) matrices[p.Key] = p.Value;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
            foreach (var p in source.scales) scales[p.Key] = p.Value;
        }

        /// <summary>Instantiate gives a material with its own property values.</summary>
        internal override Object CloneObject(Transform parent)
        {
            return new Material(this);
        }

        public Color color
        {
            get { return colors.TryGetValue(Shader.PropertyToID("_Color"), out var c) ? c : Color.white; }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return textures.TryGetValue(Shader.PropertyToID("_MainTex"), out var t) ? t : null; }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return offsets.TryGetValue(Shader.PropertyToID("_MainTex"), out var v) ? v : Vector2.zero; }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return scales.TryGetValue(Shader.PropertyToID("_MainTex"), out var v) ? v : Vector2.one; }
            set { SetTextureScale("_MainTex", value); }
        }

        /// <summary>True for a property that has been given a value.</summary>
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));

        /// <summary>
        /// Unity answers from the material's shader, whatever has been set; this stub counts a
        /// property only once a float, colour, vector, matrix or texture has been stored under its
        /// id. A texture offset or scale set alone does not count.
        /// </summary>
        public bool HasProperty(int id)
        {
            return floats.ContainsKey(id) || colors.ContainsKey(id) || vectors.ContainsKey(id)
                || matrices.ContainsKey(id) || textures.ContainsKey(id);
        }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) { colors[id] = value; }
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) { vectors[id] = value; }
        public void SetMatrix(string name, Matrix4x4 value) => SetMatrix(Shader.PropertyToID(name), value);
        public void SetMatrix(int id, Matrix4x4 value) { matrices[id] = value; }
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) { textures[id] = value; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[Shader.PropertyToID(name)] = value; }
        public void SetTextureScale(string name, Vector2 value) { scales[Shader.PropertyToID(name)] = value; }
    }

    /// <summary>Base of every texture: a size and sampling settings.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    /// <summary>A texture with its pixels kept in memory.</summary>
    public class Texture2D : Texture
    {
        private readonly int w;
        private readonly int h;
        private readonly Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The texture format and the mipChain flag are ignored here, so every Texture2D keeps one
        /// Color per pixel, width times height, whatever format is asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }

        public void SetPixel(int x, int y, Color color)
        {
            // A coordinate outside the texture is dropped here, whereas Unity clamps or repeats it
            // according to the texture's wrap mode.
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            pixels[y * w + x] = color;
        }

        public Color32[] GetPixels32()
        {
            var result = new Color32[pixels.Length];
            for (var i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            for (var i = 0; i < Mathf.Min(colors.Length, pixels.Length); i++) pixels[i] = colors[i];
        }

        /// <summary>Reads from the active render target; nothing is drawn, so the pixels read are clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (var y = 0; y < (int)source.height; y++)
            {
                for (var x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, default(Color));
                }
            }
        }

        public void Apply(bool updateMipmaps = true)
        {
        }
    }

    /// <summary>A texture a camera renders into.</summary>
    public class RenderTexture : Texture
    {
        public int antiAliasing = 1;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create() => true;

        public void Release()
        {
        }
    }

    /// <summary>Draws between render textures; nothing is drawn here.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    /// <summary>A part of a texture used as a 2D image.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
    }

    /// <summary>The geometry of a model, kept as set.</summary>
    public class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        /// <summary>
        /// Unlike vertices, these arrays are plain fields held by reference, so changing an
        /// assigned array changes the mesh. Unity copies normals, uv and triangles on every get and
        /// set.
        /// </summary>
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;

        public int vertexCount => vertexArray.Length;

        public void Clear()
        {
            vertexArray = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
            if (vertexArray.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(vertexArray[0], Vector3.zero);
            for (var i = 1; i < vertexArray.Length; i++) b.Encapsulate(vertexArray[i]);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var result = new Vector3[vertexArray.Length];
            for (var i = 0; i + 2 < triangles.Length; i += 3)
            {
                var a = vertexArray[triangles[i]];
                var n = Vector3.Cross(vertexArray[triangles[i + 1]] - a, vertexArray[triangles[i + 2]] - a);
                result[triangles[i]] += n;
                result[triangles[i + 1]] += n;
                result[triangles[i + 2]] += n;
            }
            for (var i = 0; i < result.Length; i++) result[i] = result[i].normalized;
            normals = result;
        }
    }

    /// <summary>Holds the mesh a MeshRenderer draws.</summary>
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            // Unity's mesh getter gives the filter its own copy of a shared mesh on first access.
            // This stub returns sharedMesh itself and only creates a new empty Mesh when none is
            // set, so edits through mesh reach every filter that shares it.
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    /// <summary>Base of every renderer: its materials and whether it draws.</summary>
    public class Renderer : Component
    {
        private Material[] sharedList = new Material[0];
        private bool instanced;

        public bool enabled = true;
        public string sortingLayerName = "Default";

        /// <summary>A copy made by Instantiate shares the material assets but not this renderer's list.</summary>
        internal override void OnCloned()
        {
            sharedList = (Material[])sharedList.Clone();
            instanced = false;
        }

        public Material sharedMaterial
        {
            get { return sharedList.Length > 0 ? sharedList[0] : null; }
            set { sharedList = new[] { value }; instanced = false; }
        }

        /// <summary>Like the engine, the first read gives this renderer its own copies of its materials.</summary>
        public Material material
        {
            get { return materials.Length > 0 ? sharedList[0] : null; }
            set { sharedList = new[] { value }; instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (var i = 0; i < sharedList.Length; i++)
                    {
                        if (sharedList[i] != null) sharedList[i] = new Material(sharedList[i]);
                    }
                    instanced = true;
                }
                return (Material[])sharedList.Clone();
            }
            set { sharedList = value == null ? new Material[0] : (Material[])value.Clone(); instanced = true; }
        }
    }

    /// <summary>Draws the mesh of the MeshFilter beside it.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Draws a mesh bent by a skeleton of bones.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
    }

    /// <summary>Draws a line through points kept in order.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public float startWidth = 1f;
        public float endWidth = 1f;

        internal override void OnCloned()
        {
            base.OnCloned();
            points = (Vector3[])points.Clone();
        }

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            points[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, points, Mathf.Min(positions.Length, points.Length));
        }
    }

    /// <summary>3D text drawn in the world; the text is kept.</summary>
    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>The quality levels; the chosen one is kept.</summary>
    public static class QualitySettings
    {
        private static int level = 2;

        /// <summary>
        /// This stub uses a fixed list of six level names and starts at index 2, whereas Unity
        /// takes the names and the current level from the project's quality settings.
        /// </summary>
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }

    /// <summary>Editor drawing aids; nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
