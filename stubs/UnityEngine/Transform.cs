// Stand-in for the Unity engine API (not the engine): Transform, RectTransform, RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();

        protected internal Transform() { }

        internal void MoveTo(Transform t)
        {
            t.m_GameObject = m_GameObject;
            t.m_LocalPosition = m_LocalPosition; t.m_LocalRotation = m_LocalRotation; t.m_LocalScale = m_LocalScale;
            t.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            t.m_Children = m_Children;
            foreach (Transform c in m_Children) c.m_Parent = t;
            m_Children = new List<Transform>();
            m_Destroyed = true;
        }

        internal string Path() => m_Parent == null ? name : m_Parent.Path() + "/" + name;
        internal virtual void Changed() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.normalized; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward => rotation * Vector3.forward;

        Vector3 ToParent(Vector3 p) => m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
        Vector3 FromParent(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p) { p = ToParent(p); return m_Parent == null ? p : m_Parent.TransformPoint(p); }
        public Vector3 InverseTransformPoint(Vector3 p) => FromParent(m_Parent == null ? p : m_Parent.InverseTransformPoint(p));
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent || p != null && p.IsChildOf(this)) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (worldPositionStays)
            {
                m_LocalPosition = p == null ? pos : p.InverseTransformPoint(pos);
                m_LocalRotation = p == null ? rot : Quaternion.Inverse(p.rotation) * rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Changed();
            Engine.ActiveChanged(gameObject, was);
        }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }

    public partial class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; Changed(); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; Changed(); } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; Changed(); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; Changed(); } }

        Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorRef { get { Rect pr = ParentRect; return pr.min + Vector2.Scale(m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot), pr.size); } }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)m_LocalPosition - AnchorRef; }
            set { Vector2 a = AnchorRef + value; localPosition = new Vector3(a.x, a.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, m_LocalPosition.z); }
            set { Vector2 a = AnchorRef + (Vector2)value; localPosition = new Vector3(a.x, a.y, value.z); }
        }
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentRect.size);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        internal override void Changed()
        {
            if (gameObject == null) return;
            foreach (UI.Graphic g in gameObject.GetComponentsInChildren<UI.Graphic>(true)) g.SetVerticesDirty();
        }
    }

    public static partial class RectTransformUtility
    {
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos) =>
            cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 n = rect.rotation * Vector3.back;
            float den = Vector3.Dot(n, ray.direction);
            if (Math.Abs(den) < 1e-6f) return false;
            float t = Vector3.Dot(n, rect.position - ray.origin) / den;
            if (t < 0) return false;
            worldPoint = ray.GetPoint(t);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 w)) return false;
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 p) && rect.rect.Contains(p);
    }
}
