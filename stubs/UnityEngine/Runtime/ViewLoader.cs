// Stand-in for Unity's scene and prefab loading (Unity can't be had here): builds objects from view files, for the
// start program's scene objects and for Resources.Load. A view is plain XML: <GameObject name=".." active="false">
// holds <Component type=".." field="value" ... /> and child GameObjects; <ScriptableObject type=".."> is a settings
// asset; <Item field=".." ... /> appends an element to a serialized array or list. An attribute sets the field of that
// name: numbers, bools, enums and strings as text, vectors and colours as x,y,z(,w), arrays split on ';', a curve as its
// keys (time,value;...), an Object field as a path inside the same view or res:<Resources path>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class ViewLoader
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        // Builds the view in the file as a scene object: its components wake when it turns active, as a scene's do.
        public static GameObject LoadScene(string path)
        {
            var root = XDocument.Load(path).Root;
            if (root.Name != "GameObject") throw new ArgumentException("View " + path + ": the root must be <GameObject>");
            var go = Build(root, null, Path.GetFileNameWithoutExtension(path));
            go.SetActive((string)root.Attribute("active") != "false");
            return go;
        }

        // A view asset of Resources/: a GameObject template under the given inactive holder, or a ScriptableObject.
        internal static Object LoadAsset(XElement root, string name, Transform holder)
        {
            if (root.Name == "ScriptableObject")
            {
                return ScriptableObject.CreateInstance(ResolveType((string)root.Attribute("type")), so =>
                {
                    so.name = name;
                    foreach (var a in root.Attributes())
                        if (a.Name != "type") SetMember(so, a.Name.LocalName, a.Value, null);
                    SetItems(so, root, null);
                });
            }
            var go = Build(root, holder, name);
            if ((string)root.Attribute("active") == "false") go.SetActive(false);
            return go;
        }

        // Creates the tree inactive (or under an inactive holder), so that no component wakes before its fields are set.
        static GameObject Build(XElement root, Transform holder, string defaultName)
        {
            var bindings = new List<KeyValuePair<Object, XElement>>();
            var go = new GameObject((string)root.Attribute("name") ?? defaultName);
            if (holder != null) go.transform.SetParent(holder, false); else go.SetActive(false);
            BuildChildren(go, root, bindings);
            foreach (var b in bindings)
            {
                foreach (var a in b.Value.Attributes())
                    if (a.Name != "type") SetMember(b.Key, a.Name.LocalName, a.Value, go);
                SetItems(b.Key, b.Value, go);
            }
            return go;
        }

        static void BuildChildren(GameObject go, XElement element, List<KeyValuePair<Object, XElement>> bindings)
        {
            foreach (var child in element.Elements())
            {
                if (child.Name == "Item") continue;
                if (child.Name == "Component")
                {
                    // A Transform type gives the object's own transform (a RectTransform takes its place).
                    var c = go.AddComponent(ResolveType((string)child.Attribute("type")));
                    bindings.Add(new KeyValuePair<Object, XElement>(c, child));
                }
                else if (child.Name == "GameObject")
                {
                    var sub = new GameObject((string)child.Attribute("name") ?? "GameObject");
                    sub.transform.SetParent(go.transform, false);
                    if ((string)child.Attribute("active") == "false") sub.SetActive(false);
                    BuildChildren(sub, child, bindings);
                }
                else throw new FormatException("View: unknown element <" + child.Name + ">");
            }
        }

        internal static Type ResolveType(string name)
        {
            Type type;
            if (name == null) throw new FormatException("View: an element lacks its type");
            if (s_Types.TryGetValue(name, out type)) return type;
            type = FindType(name);
            if (type == null)
            {
                // The game's library may not be loaded yet when the start program reads its first view.
                var entry = Assembly.GetEntryAssembly();
                if (entry != null) foreach (var r in entry.GetReferencedAssemblies()) Assembly.Load(r);
                type = FindType(name);
            }
            if (type == null) throw new TypeLoadException("View: unknown type " + name);
            return s_Types[name] = type;
        }

        static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = asm.GetType(name);
                if (type != null) return type;
            }
            return null;
        }

        // Serialized fields as Unity's serializer leaves them: an array, a list or a [Serializable] class is never null;
        // each <Item field="..." .../> child appends one element, its attributes (and its own Items) setting the element's
        // fields.
        static void SetItems(object target, XElement element, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var f in target.GetType().GetFields(flags))
            {
                if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(target) != null) continue;
                var type = f.FieldType;
                if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsClass && type.IsSerializable && type != typeof(string) && (!type.IsGenericType || type.GetGenericTypeDefinition() == typeof(List<>)) && type.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(type));
            }
            foreach (var item in element.Elements("Item"))
            {
                var f = FindField(target, (string)item.Attribute("field"));
                var array = (Array)f.GetValue(target);
                var value = Activator.CreateInstance(f.FieldType.GetElementType());
                foreach (var a in item.Attributes())
                    if (a.Name != "field") SetMember(value, a.Name.LocalName, a.Value, root);
                SetItems(value, item, root);
                var grown = Array.CreateInstance(f.FieldType.GetElementType(), array.Length + 1);
                array.CopyTo(grown, 0);
                grown.SetValue(value, array.Length);
                f.SetValue(target, grown);
            }
        }

        static FieldInfo FindField(object target, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, flags);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return f;
            }
            return null;
        }

        // The field (public or [SerializeField], up the base classes) or else the property of that name.
        static void SetMember(object target, string name, string text, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var f = FindField(target, name);
            if (f != null)
            {
                f.SetValue(target, Parse(text, f.FieldType, root));
                return;
            }
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite && p.GetSetMethod() != null)
                {
                    p.SetValue(target, Parse(text, p.PropertyType, root), null);
                    return;
                }
            }
            throw new FormatException("View: " + target.GetType().FullName + " has no field " + name);
        }

        static object Parse(string text, Type type, GameObject root)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type.IsPrimitive) return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                var parts = SplitList(text);
                var array = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) array.SetValue(Parse(parts[i], type.GetElementType(), root), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var part in SplitList(text)) list.Add(Parse(part, type.GetGenericArguments()[0], root));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(text.Trim(), type, root);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return Listeners(text, type, root);
            if (type == typeof(AnimationCurve)) return new AnimationCurve((Keyframe[])Parse(text, typeof(Keyframe[]), root));
            if (type.IsValueType)
            {
                // Vectors, quaternions, colours, rects: "x,y,z(,w)" in the order of the constructor's parameters.
                var parts = text.Split(',');
                foreach (var ctor in type.GetConstructors())
                {
                    var ps = ctor.GetParameters();
                    if (ps.Length != parts.Length) continue;
                    var args = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++) args[i] = Parse(parts[i], ps[i].ParameterType, root);
                    return ctor.Invoke(args);
                }
            }
            throw new FormatException("View: can't read \"" + text + "\" as " + type.FullName);
        }

        static string[] SplitList(string text)
        {
            return text.Length == 0 ? new string[0] : text.Split(';');
        }

        // A UnityEvent's calls as a scene sets them: "path:Method" gets the event's arguments, "path:Method(arg)" one fixed
        // argument (events without arguments); several split on ';'. The method is the first public one of that name on
        // the object's components.
        static object Listeners(string text, Type type, GameObject root)
        {
            var e = (Events.UnityEventBase)Activator.CreateInstance(type);
            var args = type.GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();
            var action = args.Length == 0 ? typeof(Events.UnityAction) : Type.GetType("UnityEngine.Events.UnityAction`" + args.Length).MakeGenericType(args);
            foreach (var call in SplitList(text))
            {
                var parts = call.Split(new[] { ':', '(', ')' });
                var go = (GameObject)Reference(parts[0].Trim(), typeof(GameObject), root);
                MethodInfo m = null;
                Component target = null;
                foreach (var c in go.GetComponents<Component>())
                    if ((m = c.GetType().GetMethod(parts[1].Trim())) != null) { target = c; break; }
                if (m == null) throw new FormatException("View " + root.name + ": no method " + call);
                if (parts.Length == 2) { e.AddCall(Delegate.CreateDelegate(action, target, m)); continue; }
                if (args.Length > 0) throw new FormatException("View " + root.name + ": a fixed argument on an event that has its own: " + call);
                var arg = Parse(parts[2], m.GetParameters()[0].ParameterType, root);
                e.AddCall((Events.UnityAction)(() => m.Invoke(target, new[] { arg })));
            }
            return e;
        }

        // "res:<path>" loads from Resources/; anything else is a path inside the same view ("." is its root).
        static Object Reference(string text, Type type, GameObject root)
        {
            if (text.Length == 0) return null;
            if (text.StartsWith("res:")) return Resources.Load(text.Substring(4), type);
            if (root == null) throw new FormatException("View: \"" + text + "\" points into a view, but there is none");
            var t = text == "." ? root.transform : root.transform.Find(text);
            if (t == null) throw new FormatException("View " + root.name + ": no object at " + text);
            if (type.IsInstanceOfType(t.gameObject)) return t.gameObject;
            var c = t.GetComponent(type);
            if (c == null) throw new FormatException("View " + root.name + ": no " + type.Name + " at " + text);
            return c;
        }
    }
}
