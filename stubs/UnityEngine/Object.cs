// Stand-in for the Unity engine API (not the engine): Object, Component, Behaviour, destroy and instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextId;
        [NonSerialized] int m_InstanceID = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal string m_Name = "";

        public string name
        {
            get { return this is Component c ? c.m_GameObject?.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y) { bool xn = IsNull(x), yn = IsNull(y); return xn || yn ? xn && yn : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override int GetHashCode() => m_InstanceID;
        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.pendingDestroy.Add((obj, Time.time + t)); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (Component c in go.m_Components) if (c is T t && !(c is Behaviour b && !b.enabled)) list.Add(t);
            }
            return list.ToArray();
        }

        internal virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.m_InstanceID = ++s_NextId; o.m_Name = m_Name + "(Clone)"; return o; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Clone(original, null, false, position, rotation);
    }

    public partial class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        internal virtual void OnAddedInternal() { }
    }

    public partial class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.m_Awoken && !m_Destroyed)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    // Copies a GameObject hierarchy (or an asset) the way Instantiate does.
    static class Cloner
    {
        static readonly Assembly self = typeof(Object).Assembly;

        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return (T)original.CloneAsset();

            var map = new Dictionary<Object, Object>();
            var order = new List<GameObject>();
            GameObject root = Build(src, map, order);
            root.m_Name = src.m_Name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c) CopyFields(c, (Component)kv.Value, map);
            foreach (GameObject go in order) Engine.objects.Add(go);

            Transform rootTransform = root.transform;
            if (pos.HasValue) { rootTransform.SetParent(parent, false); rootTransform.position = pos.Value; rootTransform.rotation = rot.Value; }
            else if (parent != null)
            {
                if (worldStays) { rootTransform.m_LocalPosition = src.transform.position; rootTransform.m_LocalRotation = src.transform.rotation; rootTransform.m_LocalScale = src.transform.lossyScale; }
                rootTransform.SetParent(parent, worldStays);
            }
            else { rootTransform.m_LocalPosition = src.transform.position; rootTransform.m_LocalRotation = src.transform.rotation; rootTransform.m_LocalScale = src.transform.lossyScale; }

            foreach (GameObject go in order) if (go.activeInHierarchy) Engine.Activate(go);
            return (T)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<GameObject> order)
        {
            var go = new GameObject(false) { m_Name = src.m_Name, layer = src.layer, tag = src.tag, m_ActiveSelf = src.m_ActiveSelf };
            map[src] = go;
            order.Add(go);
            foreach (Component c in src.m_Components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cg = Build(child.gameObject, map, order);
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && t.Assembly != self) continue;
                    if (t.Assembly != self && !((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, depth));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Events.UnityEventBase ev) return ev.CloneFor(map);
            if (depth > 10) return null;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) n.Add(Copy(e, map, depth + 1));
                return n;
            }
            if (!Serializable(v.GetType())) return v;
            object copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
