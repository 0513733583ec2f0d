// Stand-in for UnityEngine.ScriptableObject (Unity can't be had here): a data object outside the scene; Awake and
// OnEnable when made, OnDisable and OnDestroy when destroyed.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, null); }

        // For a loaded asset: init sets its fields before Awake and OnEnable, as Unity's loading does.
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> init)
        {
            var so = (ScriptableObject)Cloner.NewInstance(type);
            so.name = "";
            if (init != null) init(so);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }

        internal override void OnDestroyObject()
        {
            Messages.Send(this, "OnDisable");
            Messages.Send(this, "OnDestroy");
            base.OnDestroyObject();
        }
    }
}
