// Stand-in for UnityEngine.Object, Component, Behaviour, MonoBehaviour, GameObject: the object tree and the lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get => m_name; set => m_name = value; }
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o && this == o;
        public override string ToString() => $"{name} ({GetType().Name})";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            if (IsNull(b)) return false;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);

        // ---- Destroy ----
        /// Destroys at the end of the frame.
        public static void Destroy(Object obj) { if (!IsNull(obj)) PlayerLoop.ScheduleDestroy(obj); }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        /// <summary>
        /// A Transform passed here destroys its whole GameObject, whereas Unity refuses to destroy
        /// a Transform component and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Transform tr) tr.gameObject.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.m_dontDestroy = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
            => PlayerLoop.RootObjects.SelectMany(r => r.GetComponentsInChildren<T>()).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.transform;
        public override string name { get => m_go?.name; set { if (m_go != null) m_go.name = value; } }
        public bool CompareTag(string t) => m_go.CompareTag(t);

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && m_go != null && m_go.activeInHierarchy && mb.m_awoken)
                {
                    if (value) mb.DoEnable(); else mb.DoDisable();
                }
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_go != null && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_onEnabled, m_started, m_startQueued;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_go == null || !m_go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        public void StopCoroutine(Coroutine c) { if (c != null && c.m_owner == this) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_coroutines.ToArray()) c.Stop(); }


        // ---- lifecycle (called by GameObject / PlayerLoop) ----
        internal void DoAwake()
        {
            if (m_awoken) return;
            m_awoken = true;
            Lifecycle.Call(this, "Awake");
        }
        internal void DoEnable()
        {
            if (m_onEnabled || m_destroyed) return;
            m_onEnabled = true;
            PlayerLoop.Register(this);
            Lifecycle.Call(this, "OnEnable");
            if (!m_started && !m_startQueued) { m_startQueued = true; PlayerLoop.QueueStart(this); }
        }
        internal void DoDisable()
        {
            if (!m_onEnabled) return;
            m_onEnabled = false;
            Lifecycle.Call(this, "OnDisable");
        }
        internal void DoStart()
        {
            m_startQueued = false;
            if (m_started || m_destroyed || !isActiveAndEnabled) return;
            m_started = true;
            Lifecycle.Call(this, "Start");
        }
    }

    /// Finds the lifecycle methods (any visibility, base classes too) by reflection, cached per type.
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            lock (s_cache)
            {
                if (s_cache.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_cache[(type, name)] = m;
                return m;
            }
        }

        internal static bool Has(MonoBehaviour mb, string name) => Find(mb.GetType(), name) != null;

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, null);
                if (r is IEnumerator e && mb.m_go != null && mb.m_go.activeInHierarchy) Coroutine.Start(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, mb); }
        }
    }
}
