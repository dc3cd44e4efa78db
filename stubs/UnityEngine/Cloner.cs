// Stand-in for Unity's Instantiate: deep copy of an object tree, its components and their serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_engine = typeof(Object).Assembly;

        /// The fields that Unity would serialize: public or [SerializeField], not static/readonly/[NonSerialized].
        /// Types of this stand-in keep all their own fields (their state stands for the engine's serialized state).
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var fi in t.GetFields(All))
                    {
                        if (fi.IsInitOnly || fi.IsLiteral || fi.IsNotSerialized) continue;
                        if (!IsSerializable(fi.FieldType)) continue;
                        bool engineOwn = t.Assembly == s_engine && !fi.Name.StartsWith("m_go");
                        if (engineOwn || fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) list.Add(fi);
                    }
                return s_fields[type] = list.ToArray();
            }
        }

        /// Types whose values Unity serializes: primitives, enums, strings, engine objects, UnityEvents, structs and
        /// [Serializable] classes of the game or the engine (not System collections other than List<T>), arrays/List<T> of these.
        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsSerializable || t.IsValueType;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
            copy.MarkInScene();
            PlayerLoop.AddRoot(copy);
            if (parent != null)
            {
                // set the parent without running activation yet, then activate the whole tree once
                PlayerLoop.RemoveRoot(copy);
                copy.m_transform.m_parent = parent;
                parent.m_children.Add(copy.m_transform);
            }
            if (copy.activeInHierarchy) copy.ActivateTree();
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false, src.m_transform is RectTransform);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_go = go;
                go.m_components.Add(nc);
                map[c] = nc;
            }
            var t = go.m_transform; var st = src.m_transform;
            t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
            foreach (var ch in st.m_children)
            {
                var cc = CopyTree(ch.m_go, map);
                cc.m_transform.m_parent = t;
                t.m_children.Add(cc.m_transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            foreach (var f in SerializedFields(src.GetType()))
                if (f.Name != nameof(Transform.m_parent)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // Gives a fresh empty event of the same type, so persistent listeners set on the
                // original are not carried over; Unity's Instantiate copies them with the rest of
                // the serialized data.
                case UnityEventBase ev: return Activator.CreateInstance(ev.GetType());
                case Array a:
                {
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                }
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
                }
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == s_engine)) return v;
            // a [Serializable] class or struct: copied by value, field by field
            var copy = type.IsValueType ? v : type.GetConstructor(All & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsLiteral && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            switch (original)
            {
                case Material m: copy = new Material(m); break;
                default:
                    copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    foreach (var f in SerializedFields(original.GetType())) f.SetValue(copy, CopyValue(f.GetValue(original), new Dictionary<object, object>()));
                    break;
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
