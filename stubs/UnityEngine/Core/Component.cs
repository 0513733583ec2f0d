// Stand-in for UnityEngine.Component (Unity can't be had here): a part of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Dying;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        internal override string GetName() { return m_GameObject.name; }
        internal override void SetName(string value) { m_GameObject.name = value; }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        // Destroying a component: OnDisable and OnDestroy for a script, then it leaves its object.
        internal override void OnDestroyObject()
        {
            // Unity logs the same opening sentence here and then goes on to advise calling Destroy
            // on the game object instead; this stub logs only the first sentence.
            if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
            m_Dying = true;
            var mb = this as MonoBehaviour;
            if (mb != null)
            {
                GameObject.Sync(mb);
                if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
            }
            m_GameObject.m_Components.Remove(this);
            base.OnDestroyObject();
        }
    }
}
