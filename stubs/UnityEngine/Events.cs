// Stand-in for UnityEngine.Events: UnityAction and UnityEvent (runtime listeners only; one that throws is logged, as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> m_calls = new List<Delegate>();
        public void RemoveAllListeners() => m_calls.Clear();
        protected void Add(Delegate d) { if (d != null) m_calls.Add(d); }
        /// <summary>
        /// Removes only the last matching listener, unlike Unity, which removes every runtime
        /// listener with that target and method.
        /// </summary>
        protected void Remove(Delegate d) { int i = m_calls.LastIndexOf(d); if (i >= 0) m_calls.RemoveAt(i); }
        protected Delegate[] Calls => m_calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction d in Calls) try { d(); } catch (Exception e) { Debug.LogException(e); } }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Calls) try { d(arg0); } catch (Exception e) { Debug.LogException(e); } }
    }
}
