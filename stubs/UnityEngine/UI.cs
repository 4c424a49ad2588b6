// Stand-in for the Unity engine API (not the engine): UnityEngine.UI graphics, VertexHelper and controls.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();
        public VertexHelper() { }
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector4 uv0) =>
            AddVert(new UIVertex { position = position, color = color, uv0 = uv0 });
        public void AddVert(UIVertex v) => m_Verts.Add(v);
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (int i in m_Indices) stream.Add(m_Verts[i]); }
        internal List<UIVertex> Verts => m_Verts;
        internal List<int> Indices => m_Indices;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();
        static Material s_DefaultMaterial;
        public static Material defaultGraphicMaterial => s_DefaultMaterial ?? (s_DefaultMaterial = new Material((Shader)null) { name = "Default UI Material" });
        internal static void ResetStatics() { s_Dirty.Clear(); s_DefaultMaterial = null; }

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        // Stand-in only: the vertices and triangle indices of the last mesh build, for tests.
        [NonSerialized] public readonly List<UIVertex> BuiltVertices = new List<UIVertex>();
        [NonSerialized] public readonly List<int> BuiltIndices = new List<int>();

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { m_Material = value; SetMaterialDirty(); } }
        public virtual Texture mainTexture => Texture2D.whiteTexture;
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();

        public virtual void SetAllDirty() { SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetVerticesDirty() { if (!m_Destroyed) s_Dirty.Add(this); }
        public virtual void SetMaterialDirty() { }
        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }

        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            BuiltVertices.Clear(); BuiltVertices.AddRange(vh.Verts);
            BuiltIndices.Clear(); BuiltIndices.AddRange(vh.Indices);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh) => Quad(vh, new Rect(0, 0, 1, 1));

        internal void Quad(VertexHelper vh, Rect uv)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector4(uv.xMin, uv.yMin));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector4(uv.xMin, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector4(uv.xMax, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector4(uv.xMax, uv.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // End of frame: rebuild the meshes of the graphics marked dirty.
        internal static void RebuildAll()
        {
            foreach (Canvas c in Object.FindObjectsOfType<Canvas>()) c.FitScreen();
            var dirty = new List<Graphic>(s_Dirty);
            s_Dirty.Clear();
            foreach (Graphic g in dirty)
                if (!g.m_Destroyed && g.isActiveAndEnabled && g.rectTransform != null)
                {
                    try { g.UpdateGeometry(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
        }
    }

    public abstract partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        [SerializeField] Type m_Type;
        public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
    }

    public partial class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);
        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetAllDirty(); } }
        protected override void OnPopulateMesh(VertexHelper vh) => Quad(vh, m_UVRect);
    }

    public partial class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { if (m_Text == (value ?? "")) return; m_Text = value ?? ""; SetVerticesDirty(); } }
    }

    public partial class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public partial class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public partial class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public string text { get { return m_Text; } set { SetText(value, true); } }
        void SetText(string value, bool notify)
        {
            value = value ?? "";
            if (m_Text == value) return;
            m_Text = value;
            if (notify) m_OnValueChanged.Invoke(value);
        }
    }

    [RequireComponent(typeof(Canvas))]
    public partial class CanvasScaler : UIBehaviour { }
}
