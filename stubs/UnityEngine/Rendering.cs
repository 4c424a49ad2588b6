// Stand-in for the Unity engine API (not the engine): camera maths, colliders, renderers, meshes, materials, textures, canvas.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        public int targetDisplay;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
        public static Camera[] allCameras => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();

        Vector2 Target
        {
            get
            {
                if (targetTexture != null) return new Vector2(targetTexture.width, targetTexture.height);
                Display d = targetDisplay < Display.displays.Length ? Display.displays[targetDisplay] : Display.main;
                return new Vector2(d.renderingWidth, d.renderingHeight);
            }
        }
        public Rect pixelRect { get { Vector2 t = Target; return new Rect(rect.x * t.x, rect.y * t.y, rect.width * t.x, rect.height * t.y); } }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect => pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f;

        // Half extents of the view at view distance z.
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 h = Half(v.z);
            Rect r = pixelRect;
            return new Vector3(r.x + (v.x / h.x + 1f) * 0.5f * r.width, r.y + (v.y / h.y + 1f) * 0.5f * r.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            Vector2 h = Half(position.z);
            var v = new Vector3(((position.x - r.x) / r.width * 2f - 1f) * h.x, ((position.y - r.y) / r.height * 2f - 1f) * h.y, position.z);
            return transform.position + transform.rotation * v;
        }
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }

    public partial class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!RaycastLocal(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }
        internal virtual bool RaycastLocal(Ray ray, out float distance, out Vector3 normal) { distance = 0; normal = Vector3.zero; return false; }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Slab test in the box's own space; the ray parameter is the same there as in world space.
        internal override bool RaycastLocal(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformVector(ray.direction);
            Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0 || axis < 0) return false;
            distance = tmin;
            Vector3 ln = Vector3.zero;
            ln[axis] = d[axis] > 0 ? -1 : 1;
            normal = transform.TransformDirection(ln).normalized;
            return true;
        }
    }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        Material m_Shared, m_Instance;
        public Material sharedMaterial { get { return m_Instance ?? m_Shared; } set { m_Shared = value; m_Instance = null; } }
        public Material material
        {
            get { if (m_Instance == null) m_Instance = m_Shared != null ? new Material(m_Shared) : new Material((Shader)null); return m_Instance; }
            set { m_Instance = value; }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public partial class MeshFilter : Component
    {
        Mesh m_Shared, m_Instance;
        public Mesh sharedMesh { get { return m_Instance ?? m_Shared; } set { m_Shared = value; m_Instance = null; } }
        public Mesh mesh
        {
            get { if (m_Instance == null) m_Instance = m_Shared != null ? (Mesh)m_Shared.CloneAsset() : new Mesh(); return m_Instance; }
            set { m_Instance = value; }
        }
    }

    public partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        Color[] m_Colors = new Color[0];
        int[] m_Triangles = new int[0];
        public Mesh() { }
        public Bounds bounds { get; set; }
        public int vertexCount => m_Vertices.Length;
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
        public Color32[] colors32 { get { return m_Colors.Select(c => (Color32)c).ToArray(); } set { m_Colors = value.Select(c => (Color)c).ToArray(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetTriangles(int[] tris, int submesh) => triangles = tris;
        public void SetTriangles(List<int> tris, int submesh) => triangles = tris.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void Clear() { m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default(Bounds); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        internal override Object CloneAsset()
        {
            var m = (Mesh)base.CloneAsset();
            m.Clear();
            m.m_Vertices = vertices; m.m_Normals = normals; m.m_Uv = uv; m.m_Colors = colors; m.m_Triangles = triangles;
            return m;
        }
    }

    public partial class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public partial class Shader : Object
    {
        public static Shader Find(string name) => new Shader { m_Name = name };
    }

    public partial class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; m_Name = source.m_Name; m_Props = new Dictionary<string, object>(source.m_Props); }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public bool HasProperty(string name) => m_Props.ContainsKey(name);
        T Get<T>(string name, T def) => m_Props.TryGetValue(name, out object v) && v is T t ? t : def;
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int value) => m_Props[name] = value;
        public int GetInt(string name) => Get(name, 0);
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        internal override Object CloneAsset() => new Material(this) { m_Name = m_Name + "(Clone)" };
    }

    public partial class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public partial class Texture2D : Texture
    {
        Color[] m_Pixels;
        static Texture2D s_White;
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color[width * height]; }
        public static Texture2D whiteTexture { get { if (s_White == null) { s_White = new Texture2D(4, 4); for (int i = 0; i < 16; i++) s_White.m_Pixels[i] = Color.white; } return s_White; } }
        internal static void ResetStatics() { s_White = null; }
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        public void SetPixels(Color[] colors) => m_Pixels = (Color[])colors.Clone();
    }

    public partial class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        public bool IsCreated() => created;
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        bool created;
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public partial class Canvas : Behaviour
    {
        RenderMode m_RenderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f;
        public int sortingOrder, targetDisplay;
        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; FitScreen(); } }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { Canvas c = this; foreach (Canvas p in GetComponentsInParent<Canvas>()) c = p; return c; } }
        internal override void OnAddedInternal() => FitScreen();

        // A root overlay canvas covers its display: world units are screen pixels.
        internal void FitScreen()
        {
            if (m_RenderMode != RenderMode.ScreenSpaceOverlay || !isRootCanvas || !(transform is RectTransform rt)) return;
            Display d = targetDisplay < Display.displays.Length ? Display.displays[targetDisplay] : Display.main;
            var size = new Vector2(d.renderingWidth / scaleFactor, d.renderingHeight / scaleFactor);
            if (rt.sizeDelta != size) { rt.anchorMin = rt.anchorMax = Vector2.zero; rt.sizeDelta = size; }
            rt.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            rt.localRotation = Quaternion.identity;
            rt.localPosition = new Vector3(d.renderingWidth / 2f, d.renderingHeight / 2f, 0);
        }
    }

    public partial class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public void SetColor(Color color) => m_Color = color;
        public Color GetColor() => m_Color;
    }
}
