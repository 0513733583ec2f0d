// Part of the UnityEngine stand-in (Unity can't be had here): Unity's messages (Awake, Start, Update, ...), found by
// name on the script's class chain, public or not, without parameters or with one (OnApplicationFocus); an exception is
// logged and the caller goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, params Type[] parameters)
        {
            var key = new KeyValuePair<Type, string>(type, name + parameters.Length);
            MethodInfo method;
            if (s_Methods.TryGetValue(key, out method)) return method;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; method == null && t != null && t != typeof(Object); t = t.BaseType)
                method = t.GetMethod(name, flags, null, parameters, null);
            return s_Methods[key] = method;
        }

        // Returns what the method returns (Start may be a coroutine).
        internal static object Send(Object target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name, Array.ConvertAll(args, a => a.GetType()));
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }
    }
}
