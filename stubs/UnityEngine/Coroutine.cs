// Stand-in for UnityEngine's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitUntil, AsyncOperation ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// Resumes in the next frame (not after each fixed step).
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0) m_until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_until) return true;
                m_until = -1;
                return false;
            }
        }
    }

    /// An operation that completes later; isDone is set by whoever runs it (scene load, bundle load, web request).
    public class AsyncOperation : YieldInstruction
    {
        bool m_isDone;
        Action<AsyncOperation> m_completed;
        public bool isDone => m_isDone;
        public event Action<AsyncOperation> completed
        {
            add { if (m_isDone) value(this); else m_completed += value; }
            remove { m_completed -= value; }
        }
        internal void SetDone()
        {
            if (m_isDone) return;
            m_isDone = true;
            var c = m_completed; m_completed = null;
            if (c == null) return;
            foreach (Action<AsyncOperation> a in c.GetInvocationList())
                try { a(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// A running coroutine: a stack of enumerators (nested IEnumerator yields) owned by a MonoBehaviour.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;          // what the top enumerator yielded last
        float m_waitUntil;      // for WaitForSeconds (game time)
        internal bool m_done;
        int m_stepFrame = -1;   // frame of the last step, so that a yield never resumes in the same pass
        bool m_stepEnd;

        static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_owner = owner };
            c.m_stack.Push(routine);
            owner.m_coroutines.Add(c);
            s_running.Add(c);
            c.Step();       // runs to the first yield right away, as Unity does
            return c;
        }

        internal void Stop()
        {
            m_done = true;
            m_stack.Clear();
            m_owner.m_coroutines.Remove(this);
        }

        bool Ready(bool endOfFrame)
        {
            switch (m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return Time.time >= m_waitUntil;
                case Coroutine co: return co.m_done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return !endOfFrame;
            }
        }

        void Step()
        {
            m_stepFrame = Time.frameCount;
            m_stepEnd = s_inEndPass;
            while (!m_done && m_stack.Count > 0)
            {
                var top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, m_owner); Stop(); return; }
                if (m_done) return;
                if (!more) { m_stack.Pop(); m_wait = null; continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { m_stack.Push(nested); continue; }
                m_wait = y;
                if (y is WaitForSeconds w) m_waitUntil = Time.time + w.m_Seconds;
                if (Ready(false) && !(y == null || y is WaitForSeconds || y is WaitForEndOfFrame || y is WaitForFixedUpdate))
                    continue;   // an already finished operation or coroutine does not cost a frame
                return;
            }
            if (!m_done) Stop();
        }

        /// Advances every coroutine whose wait is over (once per frame; endOfFrame = the WaitForEndOfFrame pass).
        static bool s_inEndPass;
        internal static void Tick(bool endOfFrame)
        {
            s_inEndPass = endOfFrame;
            foreach (var c in s_running.ToArray())
            {
                if (c.m_done || c.m_owner.m_destroyed) { c.m_done = true; s_running.Remove(c); continue; }
                if (c.m_stepFrame == Time.frameCount && (!endOfFrame || c.m_stepEnd)) continue;
                if (c.Ready(endOfFrame)) c.Step();
                if (c.m_done) s_running.Remove(c);
            }
            s_inEndPass = false;
        }

        internal static void Clear() => s_running.Clear();
    }
}
