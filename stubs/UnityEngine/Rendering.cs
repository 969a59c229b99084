// Stand-in for the Unity engine's rendering types. Nothing is rendered: the camera projects for real, and
// materials, meshes, textures, renderers and the GL/Gizmos calls keep or record what they are given
// (lines drawn this frame go to Host.Lines). Written for this project; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum StereoTargetEyeMask { None = 0, Both = 3 }

    public sealed class Camera : Behaviour
    {
        [SerializeField] float fov = 60f;
        [SerializeField] StereoTargetEyeMask eye = StereoTargetEyeMask.Both;

        public float fieldOfView { get { return fov; } set { fov = value; } }
        public StereoTargetEyeMask stereoTargetEye { get { return eye; } set { eye = value; } }
        public int pixelWidth { get { return Host.ScreenWidth; } }
        public int pixelHeight { get { return Host.ScreenHeight; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        float HalfHeight { get { return Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            float h = HalfHeight, w = h * aspect;
            return new Vector3(local.x / (local.z * w) * 0.5f + 0.5f, local.y / (local.z * h) * 0.5f + 0.5f, local.z);
        }
        public Ray ViewportPointToRay(Vector3 position)
        {
            float h = HalfHeight, w = h * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2 * w, (position.y - 0.5f) * 2 * h, 1);
            // The ray starts at the camera position, unlike Unity, whose viewport and screen rays
            // start on the camera's near clip plane.
            return new Ray(transform.position, transform.TransformDirection(local));
        }
        public Ray ScreenPointToRay(Vector3 pos) { return ViewportPointToRay(new Vector3(pos.x / pixelWidth, pos.y / pixelHeight, 0)); }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// The shader name is never looked up, so this never returns null, unlike Unity's
        /// Shader.Find, which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        [SerializeField] Shader shaderValue;
        [SerializeField] Color colorValue = Color.white;
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public Material(Shader shader) { shaderValue = shader; }
        public Color color { get { return colorValue; } set { colorValue = value; } }
        public void SetInt(string name, int value) { ints[name] = value; }
        /// <summary>
        /// Nothing is activated for drawing here; the pass index is ignored and the call always
        /// reports success.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verticesValue = new Vector3[0];
        int[] trianglesValue = new int[0];
        public Vector3[] vertices { get { return (Vector3[])verticesValue.Clone(); } set { verticesValue = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])trianglesValue.Clone(); } set { trianglesValue = (int[])value.Clone(); } }
        public Vector3[] normals { get; private set; } = new Vector3[0];
        public bool dynamic { get; private set; }
        public void MarkDynamic() { dynamic = true; }
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verticesValue.Length];
            for (int t = 0; t + 2 < trianglesValue.Length; t += 3)
            {
                int a = trianglesValue[t], b = trianglesValue[t + 1], c = trianglesValue[t + 2];
                Vector3 face = Vector3.Cross(verticesValue[b] - verticesValue[a], verticesValue[c] - verticesValue[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh shared;
        Mesh instance;
        public Mesh sharedMesh { get { return shared; } set { shared = value; instance = null; } }
        /// <summary>Like Unity: the first read makes an instance of the shared mesh that this filter owns.</summary>
        public Mesh mesh
        {
            get
            {
                if (instance == null) { instance = shared != null ? Instantiate(shared) : new Mesh(); shared = instance; }
                return instance;
            }
            set { shared = instance = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool enabledValue = true;
        [SerializeField] Material[] shared = new Material[0];
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        // A mesh renderer is seen only while its mesh has vertices: an empty mesh has no bounds.
        public bool isVisible { get { return enabledValue && gameObject.activeInHierarchy && (!(this is MeshRenderer) || GetComponent<MeshFilter>()?.sharedMesh?.vertices.Length > 0); } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
        public Material sharedMaterial { get { return shared.FirstOrDefault(); } set { shared = new[] { value }; } }
        /// <summary>
        /// This returns the shared materials, unlike Unity, whose materials getter gives copies
        /// owned by this renderer, so changes here reach every renderer sharing them.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        /// <summary>
        /// As with materials, this is the shared material and not a copy owned by this renderer as
        /// in Unity.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public float startWidth { get; set; }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public sealed class Sprite : Object { }
    public sealed class Font : Object { }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        readonly Color[] pixels;
        public int applied { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        /// <summary>
        /// Only the number of calls is counted; nothing is uploaded, unlike Unity's Apply, which
        /// sends the pixel changes to the GPU.
        /// </summary>
        public void Apply() { applied++; }
    }

    public sealed class GL
    {
        public const int LINES = 1;
        static readonly List<Vector3> vertices = new List<Vector3>();
        static UnityEngine.Color current = UnityEngine.Color.white;
        static int mode = -1;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        /// <summary>
        /// No projection is set, so vertices are recorded exactly as given, unlike Unity, where
        /// LoadOrtho makes them map from 0 to 1 across the screen.
        /// </summary>
        public static void LoadOrtho() { }
        public static void Begin(int mode) { GL.mode = mode; vertices.Clear(); }
        public static void Color(UnityEngine.Color c) { current = c; }
        public static void Vertex(Vector3 v)
        {
            vertices.Add(v);
            // Vertices are turned into Host.Lines only in LINES mode, two at a time; in any other
            // mode they are dropped when End or the next Begin clears the list.
            if (mode == LINES && vertices.Count == 2) { Host.Lines.Add(new Host.Line { start = vertices[0], end = vertices[1], color = current, source = "GL" }); vertices.Clear(); }
        }
        public static void End() { mode = -1; vertices.Clear(); }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { Host.Lines.Add(new Host.Line { start = from, end = to, color = color, source = "Gizmos" }); }
        public static void DrawWireSphere(Vector3 center, float radius)
        {
            for (int axis = 0; axis < 3; axis++)
                for (int i = 0; i < 16; i++)
                {
                    Vector3 a = Circle(axis, i / 16f * 2 * Mathf.PI) * radius, b = Circle(axis, (i + 1) / 16f * 2 * Mathf.PI) * radius;
                    DrawLine(center + a, center + b);
                }
        }
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            // Each corner joins the corners one step up along each axis: twelve edges.
            for (int c = 0; c < 8; c++)
                for (int axis = 0; axis < 3; axis++)
                    if ((c & (1 << axis)) == 0) DrawLine(center + Corner(c, size / 2), center + Corner(c | (1 << axis), size / 2));
        }
        static Vector3 Corner(int c, Vector3 half)
        {
            return new Vector3((c & 1) != 0 ? half.x : -half.x, (c & 2) != 0 ? half.y : -half.y, (c & 4) != 0 ? half.z : -half.z);
        }
        static Vector3 Circle(int axis, float angle)
        {
            float s = Mathf.Sin(angle), c = Mathf.Cos(angle);
            return axis == 0 ? new Vector3(0, s, c) : axis == 1 ? new Vector3(s, 0, c) : new Vector3(s, c, 0);
        }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
                for (int e = 0; e < 3; e++)
                    DrawLine(position + rotation * Vector3.Scale(scale, v[t[i + e]]), position + rotation * Vector3.Scale(scale, v[t[i + (e + 1) % 3]]));
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
    public enum CullMode { Off = 0 }
}
