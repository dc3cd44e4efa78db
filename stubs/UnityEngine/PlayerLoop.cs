// Stand-in for the Unity player's frame loop. The start drives it:
//   PlayerLoop.RunFrame(deltaTime)  one frame: pending Starts, FixedUpdate (once per fixedDeltaTime of game time passed),
//                                   Update, coroutines, LateUpdate, end-of-frame coroutines, due Destroy()s, then a pending
//                                   scene load.
//   PlayerLoop.IsQuitting           set by Application.Quit(); the start ends its loop.
//   PlayerLoop.RootObjects          the root objects of the running scene(s), in creation order (for `screen`, Find).
//   SceneManager.RegisterScene(name, build)  registers the Action that builds a scene's root objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<Object> s_destroyQueue = new List<Object>();

        public static bool IsQuitting { get; internal set; }
        public static IReadOnlyList<GameObject> RootObjects => s_roots.Where(r => !r.m_destroyed).ToList();

        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_roots.Remove(go);
        internal static void Register(MonoBehaviour mb) { if (!s_behaviours.Contains(mb)) s_behaviours.Add(mb); }
        internal static void QueueStart(MonoBehaviour mb) => s_startQueue.Add(mb);
        internal static void ScheduleDestroy(Object obj) => s_destroyQueue.Add(obj);

        static readonly List<(AsyncOperation op, Func<bool> ready)> s_ops = new List<(AsyncOperation, Func<bool>)>();

        /// Completes the operation at the start of the first frame in which ready() (null = always) holds.
        internal static void CompleteNextFrame(AsyncOperation op, Func<bool> ready) { lock (s_ops) s_ops.Add((op, ready)); }

        static void CompleteOperations()
        {
            (AsyncOperation op, Func<bool> ready)[] ops;
            lock (s_ops) ops = s_ops.ToArray();
            foreach (var o in ops)
                if (o.ready == null || o.ready())
                {
                    lock (s_ops) s_ops.Remove(o);
                    o.op.SetDone();
                }
        }

        public static void RunFrame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            CompleteOperations();
            RunStarts();
            while (Time.NextFixedStep()) Call("FixedUpdate");
            RunStarts();
            Call("Update");
            Coroutine.Tick(false);
            RunStarts();
            Call("LateUpdate");
            Coroutine.Tick(true);
            RunDestroys();
            SceneManager.RunPendingLoad();
        }

        static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                var batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (var mb in batch) mb.DoStart();
            }
        }

        static void Call(string method)
        {
            s_behaviours.RemoveAll(b => b.m_destroyed);
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && !mb.m_destroyed && mb.m_onEnabled && Lifecycle.Has(mb, method))
                    Lifecycle.Call(mb, method);
        }

        internal static void RunDestroys()
        {
            var due = s_destroyQueue.ToArray();
            s_destroyQueue.Clear();
            foreach (var d in due) Object.DestroyNow(d);
        }

        /// Destroys every root object not kept by DontDestroyOnLoad (a scene change).
        internal static void DestroySceneObjects()
        {
            foreach (var r in s_roots.ToArray()) if (!r.m_dontDestroy) Object.DestroyNow(r);
        }

    }
}
