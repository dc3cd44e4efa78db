// Stand-in for UnityEngine.GameObject: components, activation, destruction, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_dontDestroy;
        /// false for an asset (a loaded prefab view and its children): no lifecycle, not among the root objects.
        internal bool m_inScene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool inScene, bool rect = false)
        {
            this.name = name;
            m_inScene = inScene;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            if (inScene) PlayerLoop.AddRoot(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag not defined
        /// in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool parentActive = m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy;
            m_activeSelf = value;
            if (!parentActive || !m_inScene) return;
            if (value) ActivateTree(); else DeactivateTree();
        }

        /// Awake + OnEnable per component, through the now active part of the tree (Unity's order).
        internal void ActivateTree()
        {
            if (!m_activeSelf || m_destroyed) return;
            foreach (var c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_go == this && m_activeSelf)
                {
                    mb.DoAwake();
                    if (mb.enabled && activeInHierarchy) mb.DoEnable();
                }
            foreach (var ch in m_transform.m_children.ToArray())
                if (activeInHierarchy) ch.m_go.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (var c in m_components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    mb.DoDisable();
                    mb.StopAllCoroutines();
                }
            foreach (var ch in m_transform.m_children.ToArray())
                if (ch.m_go.m_activeSelf) ch.m_go.DeactivateTree();
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = AddComponentNoAwake(type);
            if (c is MonoBehaviour mb && m_inScene && activeInHierarchy)
            {
                mb.DoAwake();
                if (mb.enabled && activeInHierarchy && !mb.m_destroyed) mb.DoEnable();
            }
            return c;
        }

        /// Adds the component (and those it requires) without calling Awake; used by the view loader and Instantiate.
        internal Component AddComponentNoAwake(Type type)
        {
            // Adding a Transform returns the existing one here, unlike Unity, which refuses and
            // returns null because a GameObject has only one Transform; asking for a RectTransform
            // still swaps it in, as Unity does.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && GetComponent(req) == null) AddComponentNoAwake(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            m_components.Add(c);
            return c;
        }

        void ReplaceTransform(Transform nt)
        {
            var old = m_transform;
            nt.m_go = this;
            nt.m_parent = old.m_parent;
            nt.m_children.AddRange(old.m_children);
            foreach (var ch in nt.m_children) ch.m_parent = nt;
            nt.m_localPosition = old.m_localPosition; nt.m_localRotation = old.m_localRotation; nt.m_localScale = old.m_localScale;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = nt;
            m_components[m_components.IndexOf(old)] = nt;
            m_transform = nt;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (m_inScene && activeInHierarchy) mb.DoDisable();
                mb.StopAllCoroutines();
                if (mb.m_awoken) Lifecycle.Call(mb, "OnDestroy");
            }
            c.m_destroyed = true;
            m_components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_components) if (c is T t && !c.m_destroyed) results.Add(t);
            foreach (var ch in go.m_transform.m_children) Collect(ch.m_go, includeInactive, results);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.m_parent)
                if (t.m_go.activeInHierarchy)
                    foreach (var c in t.m_go.m_components) if (c is T x && !c.m_destroyed) return x;
            return default;
        }

        // ---- Find ----
        /// Finds an active object by name, or by path "a/b/c" from an active root object ("/a/b" = from a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (var root in PlayerLoop.RootObjects)
            {
                if (!root.activeSelf) continue;
                if (slash >= 0)
                {
                    if (root.name != path.Substring(0, slash)) continue;
                    var t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (name.StartsWith("/")) { if (root.name == path) return root; }
                else
                {
                    var hit = FindActive(root.transform, path);
                    if (hit != null) return hit.gameObject;
                }
            }
            return null;
        }
        static Transform FindActive(Transform t, string name)
        {
            if (!t.m_go.m_activeSelf) return null;
            if (t.m_go.name == name) return t;
            foreach (var ch in t.m_children) { var r = FindActive(ch, name); if (r != null) return r; }
            return null;
        }

        internal void MarkInScene()
        {
            m_inScene = true;
            foreach (var ch in m_transform.m_children) ch.m_go.MarkInScene();
        }

        // ---- destruction ----
        internal void DestroyTree()
        {
            if (m_destroyed) return;
            bool wasActive = m_inScene && activeInHierarchy;
            if (wasActive) DeactivateTree();
            DestroyRec();
            m_transform.DetachFromParent();
            PlayerLoop.RemoveRoot(this);
        }
        void DestroyRec()
        {
            foreach (var c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.m_awoken) Lifecycle.Call(mb, "OnDestroy");
                }
                c.m_destroyed = true;
            }
            foreach (var ch in m_transform.m_children.ToArray()) ch.m_go.DestroyRec();
            m_destroyed = true;
        }
    }
}
