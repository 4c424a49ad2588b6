// Stand-in for the Unity engine API (not the engine): MonoBehaviour, coroutines, Invoke, yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started;
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Engine.FindMethod(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return StartCoroutine((IEnumerator)m.Invoke(this, args), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            m_Coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(string methodName) { foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.time + time });
    }

    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        Coroutine m_Waiter;
        object m_Wait;
        float m_ResumeAt;
        int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner; m_Root = routine; m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop() { m_Done = true; m_Owner.m_Coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Done || (m_Wait is WaitForEndOfFrame) != endOfFrame) return false;
            if (m_Wait is WaitForSeconds) return Time.time >= m_ResumeAt;
            if (m_Wait is Coroutine c) return c.m_Done;
            return endOfFrame || Time.frameCount > m_Frame;
        }

        internal void Advance()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); if (m_Waiter != null && !m_Waiter.m_Done) m_Waiter.Advance(); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = cur;
                m_Frame = Time.frameCount;
                if (cur is WaitForSeconds w) m_ResumeAt = Time.time + w.m_Seconds;
                if (cur is Coroutine c) c.m_Waiter = this;
                return;
            }
        }
    }
}
