// Stand-in for Unity's prefab assets: builds a GameObject tree from a `.prefab` text view.
//
// Format: one line per object.
//     PATH: Component, Component(Field=value, Other=value), ...
//   PATH      the object's path from the view's root, as transform.Find takes it ("Top/Btn/Text"); the root itself
//             is "." and is named after the asset file. Missing parents are created (active) on the way.
//             A leading '!' makes the object inactive ("!Popup/Tip: Text"); "!." makes the root inactive.
//             Children keep the order in which their paths first appear.
//   Component a component type's name (client types, UI types, engine types; a full name if ambiguous).
//             Every object has a RectTransform.
//   value     a number; true/false; an enum member name; text, bare or "quoted" (to hold , ( ) [ ] or edge
//             spaces; \" \\ \n escapes); (1, 2) a struct such as Vector2 or Color, its fields in order;
//             @PATH an object of this view (the GameObject, or the component of the field's type on it);
//             [v, v, ...] a List<T> or array; or, for a field of an asset type (Sprite, Font, Material ...),
//             the name of another asset of the same bundle (a blank placeholder if no file has that name).
//             Any other class with a constructor from one string is made from the text (TMP_Dropdown.OptionData).
//   Field     a public or [SerializeField] field, or a settable property, of the component.
// Blank lines and lines starting with '#' are skipped. Example:
//     .: BtnGroup
//     CloseBtn: Button
//     !Btns/BtnItem: Button, Image(sprite=btn_bg.png)
//     Btns/BtnItem/Label: Text(text="OK")
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class ViewLoader
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// Builds the view as an asset (no lifecycle runs; Instantiate it to use it). bundle may be null.
        public static GameObject Load(string text, string rootName, AssetBundle bundle)
        {
            var root = new GameObject(rootName, false, true);
            var objects = new Dictionary<string, GameObject> { ["."] = root };
            var pending = new List<(Component comp, string field, string value)>();
            int lineNo = 0;
            foreach (var raw in text.Split('\n'))
            {
                lineNo++;
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int colon = line.IndexOf(':');
                string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                string rest = colon < 0 ? "" : line.Substring(colon + 1);
                bool inactive = path.StartsWith("!");
                if (inactive) path = path.Substring(1).Trim();
                var go = GetOrCreate(objects, path, root);
                if (inactive) go.m_activeSelf = false;
                foreach (var spec in Split(rest, ','))
                {
                    int paren = spec.IndexOf('(');
                    string typeName = (paren < 0 ? spec : spec.Substring(0, paren)).Trim();
                    var type = ResolveType(typeName);
                    if (type == null) { Debug.LogError($"View '{rootName}' line {lineNo}: unknown component '{typeName}'"); continue; }
                    var comp = go.GetComponent(type) is Component c && c.GetType() == type ? c : go.AddComponentNoAwake(type);
                    if (paren < 0) continue;
                    var args = spec.Substring(paren + 1, spec.LastIndexOf(')') - paren - 1);
                    foreach (var a in Split(args, ','))
                    {
                        int eq = a.IndexOf('=');
                        if (eq < 0) { Debug.LogError($"View '{rootName}' line {lineNo}: '{a}' is not Field=value"); continue; }
                        pending.Add((comp, a.Substring(0, eq).Trim(), a.Substring(eq + 1).Trim()));
                    }
                }
            }
            // fields are set after every object exists, so that @PATH may point forward
            foreach (var (comp, field, value) in pending)
            {
                try { SetMember(comp, field, value, objects, bundle); }
                catch (Exception e) { Debug.LogError($"View '{rootName}': {comp.GetType().Name}.{field}={value}: {e.Message}"); }
            }
            return root;
        }

        static GameObject GetOrCreate(Dictionary<string, GameObject> objects, string path, GameObject root)
        {
            if (path == "." || path.Length == 0) return root;
            if (objects.TryGetValue(path, out var go)) return go;
            int slash = path.LastIndexOf('/');
            var parent = slash < 0 ? root : GetOrCreate(objects, path.Substring(0, slash), root);
            go = new GameObject(path.Substring(slash + 1), false, true);
            go.m_transform.m_parent = parent.m_transform;
            parent.m_transform.m_children.Add(go.m_transform);
            objects[path] = go;
            return go;
        }

        /// A component type by name, from every loaded assembly.
        public static Type ResolveType(string name)
        {
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out var t)) return t;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    t = types.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && (x.FullName == name || x.Name == name));
                    if (t != null) break;
                }
                return s_types[name] = t;
            }
        }

        static void SetMember(Component comp, string name, string value, Dictionary<string, GameObject> objects, AssetBundle bundle)
        {
            for (var t = comp.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Inst | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsStatic && !f.IsInitOnly) { f.SetValue(comp, Convert(value, f.FieldType, objects, bundle)); return; }
                var p = t.GetProperty(name, Inst | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(comp, Convert(value, p.PropertyType, objects, bundle)); return; }
            }
            throw new MissingMemberException(comp.GetType().Name, name);
        }

        static object Convert(string value, Type type, Dictionary<string, GameObject> objects, AssetBundle bundle)
        {
            if (value.StartsWith("[") && (type.IsArray || typeof(IList).IsAssignableFrom(type)))
            {
                var elemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = Split(value.Substring(1, value.LastIndexOf(']') - 1), ',').Select(v => Convert(v, elemType, objects, bundle)).ToList();
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(elemType, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var i in items) list.Add(i);
                return list;
            }
            if (value.StartsWith("@"))
            {
                var path = value.Substring(1).Trim();
                if (!objects.TryGetValue(path.Length == 0 ? "." : path, out var go)) throw new ArgumentException($"no object '{path}' in the view");
                if (type == typeof(GameObject) || type == typeof(Object) || type == typeof(object)) return go;
                return go.GetComponent(type) ?? throw new ArgumentException($"no {type.Name} on '{path}'");
            }
            if (value.StartsWith("(") && type.IsValueType && !type.IsPrimitive && !type.IsEnum)
            {
                // a struct such as Vector2/Vector3/Color: its fields in declaration order, "(100, 50)"
                object st = Activator.CreateInstance(type);
                var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                var nums = Split(value.Substring(1, value.LastIndexOf(')') - 1), ',');
                for (int i = 0; i < nums.Count && i < fields.Length; i++)
                    fields[i].SetValue(st, System.Convert.ChangeType(nums[i], fields[i].FieldType, CultureInfo.InvariantCulture));
                return st;
            }
            var text = Unquote(value);
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text.Replace('|', ','), true);
            if (typeof(Object).IsAssignableFrom(type))
                return text.Length == 0 || text == "null" ? null : bundle != null ? bundle.LoadAsset(text, type) : AssetBundle.Placeholder(type, text);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            var u = Nullable.GetUnderlyingType(type);
            if (u != null) return text == "null" ? null : Convert(value, u, objects, bundle);
            var ctor = type.GetConstructor(new[] { typeof(string) });
            if (ctor != null) return ctor.Invoke(new object[] { text });
            throw new NotSupportedException($"a value of type {type.Name}");
        }

        static string Unquote(string v)
        {
            if (v.Length < 2 || v[0] != '"' || v[v.Length - 1] != '"') return v;
            var sb = new StringBuilder();
            for (int i = 1; i < v.Length - 1; i++)
            {
                if (v[i] == '\\' && i + 1 < v.Length - 1) { i++; sb.Append(v[i] == 'n' ? '\n' : v[i]); }
                else sb.Append(v[i]);
            }
            return sb.ToString();
        }

        /// Splits at sep outside quotes, () and [].
        static List<string> Split(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; continue; }
                if (c == '"') quoted = true;
                else if (c == '(' || c == '[') depth++;
                else if (c == ')' || c == ']') depth--;
                else if (c == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts.Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
        }
    }
}
