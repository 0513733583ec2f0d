/*
 * Loads the asset bundle manifest when the component starts. It offers coroutines that poll each
 * frame while ResourcesManager reports an asset bundle unload in progress, then request asset
 * loads. The loads are either a batch of two definitions, one of which logs the keys of its loaded
 * assets, or a single definition. _Reset destroys the lazily created "root" object, drops the
 * stored definitions and asset references, and asks the manager to unload all asset bundles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AB_LoadTest : MonoBehaviour
{
    private LoadAssetDefine m_SingleDefine;
    private LoadAssetDefine[] m_ArrayDefine;
    private List<GameObject> m_AssetList = new List<GameObject>();
    private GameObject m_MenuAsset;
    private GameObject m_Root;
    // Use this for initialization
    void Start()
    {
        // The manifest request comes first; the load coroutines below go through the same
        // singleton manager.
        SingletonMonoBehaviour<ResourcesManager>.Instance.LoadManifest();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
    }

    // ゲームオブジェクトのインスタンス化
    IEnumerator Instantiate()
    {
        // アンロード中は終えない
        while (SingletonMonoBehaviour<ResourcesManager>.Instance.IsUnloadingAssetBundle)
        {
            // Polls once per rendered frame, so the coroutine ends only after
            // IsUnloadingAssetBundle turns false.
            yield return new WaitForEndOfFrame();
        }
    }

    // Asset読み込み
    private IEnumerator LoadAssetAsync(bool isArray)
    {
        // アンロード中は終えない
        while (SingletonMonoBehaviour<ResourcesManager>.Instance.IsUnloadingAssetBundle)
        {
            yield return new WaitForEndOfFrame();
        }

        // Created on the first load and reused until _Reset destroys it and sets it back to null.
        if (m_Root == null)
        {
            m_Root = new GameObject("root");
        }

        if (isArray)
        {
            // Only the first definition gets _LoadAssetCallback; the ui/menu definition is built
            // without one.
            m_ArrayDefine = new LoadAssetDefine[]
            {
                new LoadAssetDefine(_LoadAssetCallback, "character/skin_a", new string[] { "Pacman3D", "Pacman" }),
                new LoadAssetDefine("ui/menu", new string[] { "Cube" }), 
            };

            // 読込み
            SingletonMonoBehaviour<ResourcesManager>.Instance.LoadAssetAsync(m_ArrayDefine);
        }
        else
        {
            // Kept in a field so _Reset can clear it later.
            m_SingleDefine = new LoadAssetDefine("ui/menu", new string[] { "MainMenu" });

            // 読込み
            SingletonMonoBehaviour<ResourcesManager>.Instance.LoadAssetAsync(m_SingleDefine, false);
        }
    }

    /// <summary>
    /// Logs each asset name key of the loaded data; nothing is instantiated here.
    /// </summary>
    private void _LoadAssetCallback(LoadAssetData def)
    {
        Dictionary<string, Object> list = def.AssetList;

        foreach(string key in list.Keys) {
            Debug.Log(key);
        }
    }

    private void _Reset()
    {
        // Fields are cleared only when a root exists, but the unload of all bundles below runs on
        // every call.
        if (m_Root != null)
        {
            Object.Destroy(m_Root);
            m_Root = null;
            m_ArrayDefine = null;
            m_SingleDefine = null;
            m_AssetList.Clear();
            m_MenuAsset = null;
        }

        SingletonMonoBehaviour<ResourcesManager>.Instance.UnloadAllAssetBundle();
    }
}
