// Stand-in for UnityEngine.Resources and ResourceRequest (Unity can't be had here): assets are files under Resources/
// beside the program: a view (<path>.xml) gives a prefab or a ScriptableObject, a .txt/.xml/.bytes file a TextAsset;
// missing art is a blank placeholder named after the path, anything else missing is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static GameObject s_Prefabs;

        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (type == typeof(TextAsset)) return LoadText(path);
            var asset = LoadMain(path);
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
            if (asset != null || !IsArt(type)) return null;
            Object placeholder;
            string key = "art:" + type.FullName + ":" + path;
            if (!s_Assets.TryGetValue(key, out placeholder) || placeholder == null)
            {
                placeholder = (Object)Cloner.NewInstance(type);
                placeholder.name = Path.GetFileName(path);
                s_Assets[key] = placeholder;
            }
            return placeholder;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load(path, typeof(T))); }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in new List<KeyValuePair<string, Object>>(s_Assets))
                if (pair.Value == assetToUnload) s_Assets.Remove(pair.Key);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        // Scene objects and loaded assets alike, active or not (prefabs are live objects under their holder), as Unity's does.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.s_Live)
            {
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (var asset in s_Assets.Values)
                if (asset != null && !(asset is GameObject) && type.IsInstanceOfType(asset) && !found.Contains(asset)) found.Add(asset);
            var result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        // Art that the repository lacks; GameObjects, components, ScriptableObjects and TextAssets come only from files.
        static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract && type != typeof(GameObject)
                && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);
        }

        static Object LoadMain(string path)
        {
            Object asset;
            if (s_Assets.TryGetValue(path, out asset) && asset != null) return asset;
            string file = Path.Combine(Root, path) + ".xml";
            if (File.Exists(file))
            {
                var root = XDocument.Load(file).Root;
                if (root.Name == "GameObject" || root.Name == "ScriptableObject")
                {
                    if (s_Prefabs == null)
                    {
                        // Prefabs stay under this inactive holder: out of the scene's reach, they never wake.
                        s_Prefabs = new GameObject("Resources");
                        s_Prefabs.SetActive(false);
                    }
                    asset = ViewLoader.LoadAsset(root, Path.GetFileName(path), s_Prefabs.transform);
                }
            }
            if (asset == null) asset = LoadText(path);
            if (asset != null) s_Assets[path] = asset;
            return asset;
        }

        static TextAsset LoadText(string path)
        {
            Object asset;
            if (s_Assets.TryGetValue("text:" + path, out asset) && asset != null) return (TextAsset)asset;
            foreach (var extension in new[] { ".txt", ".xml", ".bytes" })
            {
                string file = Path.Combine(Root, path) + extension;
                if (!File.Exists(file)) continue;
                var text = new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
                s_Assets["text:" + path] = text;
                return text;
            }
            return null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;

        // Loading is done at once.
        internal ResourceRequest(Object asset) { m_Asset = asset; isDone = true; }

        public Object asset { get { return m_Asset; } }
    }
}
