// Stand-in for the Unity engine API (not the engine): the frame loop and message dispatch behind UnityHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Engine
    {
        internal class PendingInvoke { public MonoBehaviour target; public string method; public float due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static GameObject mouseDownObject;

        internal static void Clear()
        {
            foreach (GameObject go in objects.Where(g => g.transform.m_Parent == null).ToArray()) DestroyNow(go);
            objects.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear();
            mouseDownObject = null;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        // Calls a message method by name, as Unity does; exceptions are logged and the frame goes on.
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            object[] args = null;
            if (m == null && arg != null && (m = FindMethod(mb.GetType(), name, 1)) != null) args = new[] { arg };
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Wake(mb);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    mb.StopAllCoroutines();
                    if (mb.enabled && mb.m_Awoken) Send(mb, "OnDisable");
                }
        }

        // Sends OnEnable/OnDisable (and first Awake) down a hierarchy whose activeInHierarchy changed.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy == wasActive || go.m_Destroyed) return;
            if (!wasActive) Activate(go); else Deactivate(go);
            foreach (Transform c in go.transform.m_Children.ToArray())
                if (c.gameObject.m_ActiveSelf) ActiveChanged(c.gameObject, wasActive);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.enabled && mb.m_Awoken && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    invokes.RemoveAll(i => i.target == mb);
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        static void DeactivateTree(GameObject go)
        {
            Deactivate(go);
            foreach (Transform c in go.transform.m_Children) if (c.gameObject.m_ActiveSelf) DeactivateTree(c.gameObject);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform c in go.transform.m_Children.ToArray()) DestroyTree(c.gameObject);
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    invokes.RemoveAll(i => i.target == mb);
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            objects.Remove(go);
        }

        static List<MonoBehaviour> Live() =>
            objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components.ToArray()).OfType<MonoBehaviour>().ToList();

        static bool Runs(MonoBehaviour mb) => !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static void RunFrame()
        {
            Time.BeginFrame(UnityHost.FrameTime);
            Input.BeginFrame();
            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour mb in live)
                if (Runs(mb) && mb.m_Awoken && !mb.m_Started) { mb.m_Started = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.m_Started) Send(mb, "FixedUpdate");
            MouseMessages();
            foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.m_Started) Send(mb, "Update");
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (inv.due > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.target.m_Destroyed) continue;
                if (!Send(inv.target, inv.method)) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            RunCoroutines(false);
            foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.m_Started) Send(mb, "LateUpdate");
            UI.Graphic.RebuildAll();
            RunCoroutines(true);
            foreach (var d in pendingDestroy.ToArray())
                if (d.time <= Time.time) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.m_Done);
            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(endOfFrame)) c.Advance();
        }

        // OnMouseDown / OnMouseDrag / OnMouseUp(AsButton) on the collider under the mouse, seen from Camera.main.
        static void MouseMessages()
        {
            Camera cam = Camera.main;
            GameObject hover = null;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.PositiveInfinity, Physics.DefaultRaycastLayers))
                hover = hit.collider.gameObject;
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownObject = hover;
                if (hover != null) hover.SendMessage("OnMouseDown");
            }
            else if (!Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
            {
                if (mouseDownObject != null)
                {
                    GameObject down = mouseDownObject;
                    mouseDownObject = null;
                    down.SendMessage("OnMouseUp");
                    if (hover == down) down.SendMessage("OnMouseUpAsButton");
                }
            }
            else if (mouseDownObject != null) mouseDownObject.SendMessage("OnMouseDrag");
        }

        internal static void QuitAll()
        {
            foreach (MonoBehaviour mb in objects.ToArray().SelectMany(g => g.m_Components.ToArray()).OfType<MonoBehaviour>())
                if (!mb.m_Destroyed) Send(mb, "OnApplicationQuit");
            Clear();
        }
    }
}
