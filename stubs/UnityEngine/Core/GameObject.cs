// Stand-in for UnityEngine.GameObject (Unity can't be had here): an object of the scene with its components; every
// live one is kept for Find and the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_Live = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(typeof(Transform), name) { }
        public GameObject(string name, params Type[] components) : this(typeof(Transform), name)
        {
            foreach (var t in components) AddComponent(t);
        }

        // Also the start of a copy (Cloner): a bare object with the transform of the kind given.
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            var t = (Transform)Cloner.NewInstance(transformType);
            t.m_GameObject = this;
            m_Components.Add(t);
            s_Live.Add(this);
        }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            SyncTree();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // As in Unity: required components first, then Awake and OnEnable at once if the object is active.
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            for (var t = type; t != null; t = t.BaseType)
                foreach (var attr in CustomAttributeData.GetCustomAttributes(t))
                    if (attr.AttributeType == typeof(RequireComponent))
                        foreach (var arg in attr.ConstructorArguments)
                        {
                            var required = arg.Value as Type;
                            if (required != null && GetComponent(required) == null) AddComponent(required);
                        }
            var c = (Component)Cloner.NewInstance(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            Sync(c);
            return c;
        }

        // A RectTransform takes the place of the plain Transform, as in Unity.
        Transform ReplaceTransform(Type type)
        {
            var old = transform;
            if (type.IsInstanceOfType(old)) return old;
            var t = (Transform)Cloner.NewInstance(type);
            t.m_GameObject = this;
            t.TakeOver(old);
            m_Components[0] = t;
            old.m_Destroyed = true;
            return t;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in m_Components) if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        // Depth first from this object; without includeInactive an inactive object and all below it are left out
        // (counted from this object down, so that a template under Resources' inactive holder answers as a prefab does).
        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf) return;
            foreach (var c in m_Components) if (c is T) found.Add((T)(object)c);
            foreach (var child in transform.m_Children) child.gameObject.Collect(found, includeInactive);
        }

        // By name, or by path ("A/B/C", the first part a root); active objects only.
        public static GameObject Find(string name)
        {
            int slash = name.TrimStart('/').IndexOf('/');
            if (slash >= 0)
            {
                string path = name.TrimStart('/');
                foreach (var go in s_Live)
                {
                    if (go.transform.m_Parent != null || go.name != path.Substring(0, slash) || !go.activeInHierarchy) continue;
                    var t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in s_Live) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        internal void SyncTree()
        {
            foreach (var c in m_Components.ToArray()) Sync(c);
            foreach (var child in transform.m_Children.ToArray()) child.gameObject.SyncTree();
        }

        // Sends a script what its state calls for: Awake once the object is first active, OnEnable/OnDisable as it
        // turns on and off; leaving the active scene stops its coroutines.
        internal static void Sync(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            var go = mb.m_GameObject;
            bool live = !mb.m_Dying && !mb.m_Destroyed && go.activeInHierarchy;
            if (live && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake");
                live = !mb.m_Dying && !mb.m_Destroyed && go.activeInHierarchy;
            }
            bool on = live && mb.enabled;
            if (on && !mb.m_EnabledSent)
            {
                mb.m_EnabledSent = true;
                Messages.Send(mb, "OnEnable");
            }
            else if (!on && mb.m_EnabledSent)
            {
                mb.m_EnabledSent = false;
                Messages.Send(mb, "OnDisable");
            }
            if (!live) Coroutine.StopAll(mb);
        }

        // OnDisable for the whole tree first, then OnDestroy, as Unity does; then it leaves its parent and the scene.
        internal override void OnDestroyObject()
        {
            var all = GetComponentsInChildren<Component>(true);
            foreach (var c in all) c.m_Dying = true;
            foreach (var c in all) Sync(c);
            foreach (var c in all)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.m_Awoken) Messages.Send(mb, "OnDestroy");
            }
            if (transform.m_Parent != null) transform.m_Parent.m_Children.Remove(transform);
            foreach (var t in GetComponentsInChildren<Transform>(true)) t.gameObject.Forget();
        }

        void Forget()
        {
            foreach (var c in m_Components) c.m_Destroyed = true;
            s_Live.Remove(this);
            m_Destroyed = true;
        }
    }
}
