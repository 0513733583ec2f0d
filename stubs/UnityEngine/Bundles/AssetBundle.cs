// Stand-in for UnityEngine.AssetBundle and its requests (Unity can't be had here): Unity's bundle format can't be
// read (and the game's bundles are encrypted by a native library the repository lacks), so any bundle opens as an
// empty container whose assets are blank placeholders of the asked type. Loading is done at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static GameObject s_Prefabs;
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        AssetBundle() { name = string.Empty; }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(new AssetBundle()); }

        // One placeholder per name and type, so that loading twice gives the same asset.
        public Object LoadAsset(string name, Type type)
        {
            Object asset;
            string key = type.FullName + ":" + name;
            if (!m_Assets.TryGetValue(key, out asset) || asset == null) m_Assets[key] = asset = Placeholder(name, type);
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var asset in m_Assets.Values) DestroyImmediate(asset);
            m_Assets.Clear();
        }

        // A prefab (also for an asset asked as a mere Object: most named assets of a bundle are prefabs) is an empty
        // GameObject kept out of the scene under an inactive holder; a ScriptableObject has its field defaults, with
        // the lists and arrays Unity's serializer would leave empty; other art is blank.
        static Object Placeholder(string name, Type type)
        {
            Object asset;
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                if (s_Prefabs == null)
                {
                    s_Prefabs = new GameObject("AssetBundles");
                    s_Prefabs.SetActive(false);
                }
                var go = new GameObject(name);
                go.transform.SetParent(s_Prefabs.transform, false);
                asset = go;
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = ScriptableObject.CreateInstance(type);
                FillCollections(asset);
            }
            else if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static void FillCollections(object target)
        {
            for (var t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.GetValue(target) != null) continue;
                    if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(f.FieldType));
                }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; isDone = true; }

        public AssetBundle assetBundle { get; private set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; isDone = true; }

        public Object asset { get; private set; }
    }

    // A manifest read from a bundle lists no bundles.
    public class AssetBundleManifest : Object
    {
        AssetBundleManifest() { }

        public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }
        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
    }
}
