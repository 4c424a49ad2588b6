// Stand-in for the Unity engine API (not the engine): camera maths, colliders, renderers, meshes, materials, textures, canvas.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
        public bool orthographic;
        public int targetDisplay;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);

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
        Material m_Instance;
        public Material material
        {
            get { if (m_Instance == null) m_Instance = new Material((Shader)null); return m_Instance; }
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
        Mesh m_Instance;
        public Mesh mesh
        {
            get { if (m_Instance == null) m_Instance = new Mesh(); return m_Instance; }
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
        public int vertexCount => m_Vertices.Length;
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
        public void Clear() { m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0]; }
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
        T Get<T>(string name, T def) => m_Props.TryGetValue(name, out object v) && v is T t ? t : def;
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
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
        static Texture2D s_White;
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public static Texture2D whiteTexture => s_White ?? (s_White = new Texture2D(4, 4));
        internal static void ResetStatics() { s_White = null; }
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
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

    public partial class CanvasRenderer : Component { }
}
