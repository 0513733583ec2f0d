// Part of the UnityEngine stand-in (Unity can't be had here): Instantiate's copy. A GameObject is copied with its
// children and components; fields are copied by Unity's serialization rules (public or [SerializeField], of a type
// Unity stores) for the game's classes, and whole for the stand-in's own (their fields stand for the engine's data);
// references to objects inside the copied hierarchy point to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Nested [Serializable] class values are copied down to this depth; deeper ones keep the
        /// original instance, so the original and the copy share it, whereas Unity's copy never
        /// shares such an instance between objects.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // With the class's parameterless constructor (field initializers run) when it has one.
        internal static object NewInstance(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool atPose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var component = original as Component;
            var go = component != null ? component.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            if (go == null)
            {
                var copy = (Object)NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                var so = copy as ScriptableObject;
                if (so != null) so.Wake();
                return copy;
            }

            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CopyTree(go, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            root.name = go.name + "(Clone)";
            var t = root.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (atPose || parent == null || worldPositionStays)
            {
                t.position = atPose ? position : go.transform.position;
                t.rotation = atPose ? rotation : go.transform.rotation;
            }
            root.SyncTree();
            return map[original];
        }

        // The objects and empty components; fields come after, when every copy exists.
        static GameObject CopyTree(GameObject go, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(go.transform.GetType(), go.name) { tag = go.tag, layer = go.layer };
            copy.m_ActiveSelf = go.m_ActiveSelf;
            map[go] = copy;
            for (int i = 0; i < go.m_Components.Count; i++)
            {
                var c = go.m_Components[i];
                Component cc;
                if (i == 0) cc = copy.transform;
                else
                {
                    cc = (Component)NewInstance(c.GetType());
                    cc.m_GameObject = copy;
                    copy.m_Components.Add(cc);
                }
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in go.transform.m_Children)
            {
                var t = CopyTree(child.gameObject, map, pairs).transform;
                t.m_Parent = copy.transform;
                copy.transform.m_Children.Add(t);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(flags).Where(Copied));
            return s_Fields[type] = list.ToArray();
        }

        static bool Copied(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (f.DeclaringType.Assembly == typeof(Cloner).Assembly) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Stored(f.FieldType);
        }

        // The field types that Unity's serializer keeps.
        static bool Stored(Type t)
        {
            // An array or list whose elements are themselves arrays or lists counts as stored
            // here, though Unity's serializer drops such nested collections, so its copy leaves
            // them out.
            if (t.IsArray) return t.GetArrayRank() == 1 && Stored(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Stored(t.GetGenericArguments()[0]);
            // Every struct counts as stored here, while Unity keeps only primitives, enums, its
            // own structs and structs marked [Serializable].
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(t);
        }

        static bool IsSystemType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class type stays null in the copy here, while
            // Unity's copy fills such a field with a new instance.
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
            var obj = value as Object;
            if (obj != null)
            {
                Object copy;
                return map.TryGetValue(obj, out copy) ? copy : obj;
            }
            var array = value as Array;
            if (array != null)
            {
                var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return result;
            }
            var type = value.GetType();
            var list = value as IList;
            if (list != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in list) result.Add(CopyValue(item, map, depth));
                return result;
            }
            var dictionary = value as IDictionary;
            if (dictionary != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var result = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dictionary) result.Add(e.Key, CopyValue(e.Value, map, depth));
                return result;
            }
            if (depth < MaxDepth && type.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(type))
            {
                var result = NewInstance(type);
                CopyFields(value, result, map, depth + 1);
                return result;
            }
            return value;
        }
    }
}
