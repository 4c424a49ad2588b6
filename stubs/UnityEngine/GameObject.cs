// Stand-in for the Unity engine API (not the engine): GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        public int layer;
        string m_Tag = "Untagged";

        internal GameObject(bool unregistered) { }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            var t = new Transform { m_GameObject = this };
            m_Components.Add(t);
            Engine.objects.Add(this);
            foreach (Type c in components) AddComponent(c);
        }

        public Transform transform => m_Components.Count > 0 ? (Transform)m_Components[0] : null;
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && !m_Destroyed && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transform)) return transform;
                var newTransform = (Transform)Activator.CreateInstance(componentType, true);
                transform.MoveTo(newTransform);
                m_Components[0] = newTransform;
                return newTransform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            c.OnAddedInternal();
            if (activeInHierarchy && c is MonoBehaviour mb) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) { T[] a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform c in go.transform.m_Children) Collect(c.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>() { T[] a = GetComponentsInParent<T>(false); return a.Length > 0 ? a[0] : default(T); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !c.m_Destroyed) Engine.Send(mb, methodName, value);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy && (go.m_Name == name || name.Contains('/') && ("/" + go.transform.Path()).EndsWith("/" + name.TrimStart('/')))) return go;
            return null;
        }
    }
}
