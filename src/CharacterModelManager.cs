/*
 * Loads a character skin's asset bundle and the shared item bundle, then fills prefab pools,
 * effect and light lists, and hidden map objects (cookie, special cookie, fruits) from
 * asynchronous load callbacks. The expected order is LoadSkin, then polling IsLoaded, then
 * Register for each model by object id, with Update called every frame. UnloadSkin unloads the
 * bundles and calls Reset. The six entries of m_Asset have fixed indices: 0 character prefabs, 1
 * item prefabs, 2 map objects, 3 fruits, 4 effects, 5 lights. Register, GetObjectList, GetPCookie
 * and GetFruits read them by those numbers. Map objects are created once, parked inactive at
 * MapConstans.OutObjectPos, and the Show and Hide methods move and toggle them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PCE2;
using PCE2.Define;
using CharacterModel = PCE2.CharacterModel;

/// <summary>
/// キャラクターの3Dオブジェクトやエフェクトを管理するマネージャー
/// </summary>
class CharacterModelManager : Singleton<CharacterModelManager>
{
    /// <summary>
    /// Number of fruit prefab names built in _LoadAsset (base name plus 0 to 9), and the bound that
    /// ShowFruits and HideFruits check indices against.
    /// </summary>
    private const int FruitsCnt = 10;

    /// <summary>
    /// The character bundle name is this skin name appended to a base name; _LoadAsset reads it, so
    /// LoadSkin sets it before calling that method.
    /// </summary>
    public string m_NowSkinName = string.Empty;

    /// <summary>
    /// Kept after UnloadSkin, so IsUnloaded and the LoadSkin guard can still query the bundle's
    /// state.
    /// </summary>
    private LoadAssetBundleDefine m_Define = null;
    private LoadAssetBundleDefine m_ItemDefine = null;
    private LoadAssetDefine[] m_Asset = null;
    /// <summary>
    /// Loaded through StaticManager rather than ResourcesManager; IsLoaded, IsUnloading and
    /// IsUnloaded dereference it, so they assume LoadSkin has already run.
    /// </summary>
    private LoadAssetDefine m_SpCookieAsset = null;

    /// <summary>
    /// Replaced wholesale by the fruits load callback; until then it is empty, so CreateMapObject
    /// creates no fruits.
    /// </summary>
    private List<GameObject> m_FruitsPrefabList = new List<GameObject>();

    // モデル
    private Dictionary<int, CharacterModelBase> m_ModelList = new Dictionary<int,CharacterModelBase>();

    // 共通オブジェクト
    private GameObject m_PCookiePrefab = null;
    /// <summary>
    /// These prefabs are filled by the load callbacks, and CreateMapObject instantiates from them
    /// only once they are non-null.
    /// </summary>
    private GameObject m_SPCookiePrefab = null;

    /// <summary>
    /// Live instances created by CreateMapObject; the Show and Hide methods assume these exist.
    /// </summary>
    private GameObject m_PCookie = null;
    private GameObject m_SPCookie = null;
    private List<GameObject> m_FruitsList = new List<GameObject>();

    // エフェクト
    private List<Effect> m_EffectList = new List<Effect>();

    // ライト
    private List<PCE2Light> m_LightList = new List<PCE2Light>();

    // キャラクター設定
    private CharacterPool m_Setting;

    /// <summary>
    /// Frame counter handed to each model's Update; it returns to 0 instead of overflowing.
    /// </summary>
    private int m_UpdateCnt = 0;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CharacterModelManager()
    {
        // Requires a scene object named "CharacterHolder" with a CharacterPool when the singleton
        // is first built; if Find returns null, the GetComponent call throws.
        m_Setting = GameObject.Find("CharacterHolder").GetComponent<CharacterPool>();
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public void Terminate()
    {
        // Reset runs first because it still uses the lists; once the fields below are null, Reset,
        // Update and Register would fail on them, so Terminate must be the last call.
        Reset();

        m_Define = null;
        m_ModelList = null;
        m_PCookiePrefab = null;
        m_FruitsPrefabList = null;
        m_SPCookiePrefab = null;
        m_FruitsList = null;
        m_EffectList = null;
        m_LightList = null;
        m_Setting = null;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Clearing m_Asset lets _LoadAsset run again on the next LoadSkin, since it returns early
        // while m_Asset is set.
        m_Asset = null;
        
        if (m_PCookie != null)
        {
            UnityEngine.Object.Destroy(m_PCookie);
            m_PCookie = null;
        }
        m_PCookiePrefab = null;

        if (m_SPCookie != null)
        {
            UnityEngine.Object.Destroy(m_SPCookie);
            m_SPCookie = null;
        }
        m_SPCookiePrefab = null;

        // Each fruit may already have been destroyed by DestroyMapObject's counterpart logic,
        // hence the null check per item.
        foreach (var fruits in m_FruitsList)
        {
            if (fruits != null)
            {
                UnityEngine.Object.Destroy(fruits);
            }
        }

        // Models are only dropped from the dictionary here, not destroyed; UnregisterAll is the
        // path that calls Destroy on each one.
        m_ModelList.Clear();
        m_FruitsPrefabList.Clear();
        m_FruitsList.Clear();
        m_EffectList.Clear();
        m_LightList.Clear();
        // Pooled character instances are released through the CharacterPool, separately from the
        // map objects destroyed above.
        m_Setting.RelasePool();
        m_UpdateCnt = 0;
    }

    /// <summary>
    /// プールしているインスタンスを開放する
    /// </summary>
    public void RelasePool()
    {
        m_Setting.RelasePool();
    }

    /// <summary>
    /// スキンのロードを行う
    /// </summary>
    public void LoadSkin(string iSkinName)
    {
        // Loading is refused while either bundle is loaded or not yet fully unloaded; after
        // UnloadSkin, a new skin can load only once both defines report IsUnloaded.
        if ((m_Define != null && !m_Define.IsUnloaded)||
            (m_ItemDefine != null && !m_ItemDefine.IsUnloaded))
        {
            DebugLog.LogWarning(LogLevel.Level0, "既にアセットバンドルが読み込まれています");
            return;
        }

        m_Asset = null;

        m_Define = null;
        m_ItemDefine = null;
        m_NowSkinName = iSkinName;

        // キャラクターのプレハブをロードする
        m_Define = new LoadAssetBundleDefine(AssetBundleConstans.CharacterAssetBundleName + iSkinName);
        // Only the bundle loads are requested here; _LoadAsset then queues the asset loads against
        // the same bundle names, and IsLoaded reports when all of them have finished.
        ResourcesManager.Instance.LoadAssetBundle(m_Define);

        // アイテムのプレハブをロードする
        m_ItemDefine = new LoadAssetBundleDefine(AssetBundleConstans.ItemAssetBundleName);
        ResourcesManager.Instance.LoadAssetBundle(m_ItemDefine);

        _LoadAsset();
    }

    /// <summary>
    /// スキンのアンロードをする
    /// </summary>
    public void UnloadSkin()
    {
        // Both bundles must have finished loading; an unload in the middle of a load is refused
        // with a warning.
        if ((m_Define == null || !m_Define.IsDone)||
            (m_ItemDefine == null || !m_ItemDefine.IsDone))
        {
            DebugLog.LogWarning(LogLevel.Level0, "スキンが読み込まれていません");
            return;
        }

        ResourcesManager.Instance.UnloadAssetBundle(m_Define);
        ResourcesManager.Instance.UnloadAssetBundle(m_ItemDefine);
        Singleton<StaticManager>.Instance.ReleaseAsset(m_SpCookieAsset);

        // Reset destroys the map objects and clears the lists and the pool; the defines stay set
        // so IsUnloaded can follow the unload.
        Reset();
    }

    /// <summary>
    /// ロード済みかどうか
    /// </summary>
    public bool IsLoaded()
    {
        // Before LoadSkin, or after Reset has cleared m_Asset, this reports false with a warning.
        if (m_Define == null || m_Asset == null)
        {
            DebugLog.LogWarning(LogLevel.Level0, "アセットが定義されていません");
            return false;
        }

        // キャラクターデータのロードが終わっていて、さらに全てのデータのロードが終わっている
        return m_Define.IsDone && m_ItemDefine.IsDone && ResourcesManager.Instance.IsLoadedDefine(m_Asset) && m_SpCookieAsset.IsDone;
    }

    /// <summary>
    /// 開放中かどうか
    /// </summary>
    public bool IsUnloading()
    {
        if (m_Define == null || m_ItemDefine == null)
        {
            return false;
        }

        return m_Define.IsUnloading || m_ItemDefine.IsUnloading || m_SpCookieAsset.IsUnloading;
    }

    /// <summary>
    /// 開放済みかどうか
    /// </summary>
    public bool IsUnloaded()
    {
        // True only when neither bundle define has been created.
        if (m_Define == null && m_ItemDefine == null)
        {
            return true;
        }

        return m_Define.IsUnloaded && m_ItemDefine.IsUnloaded && m_SpCookieAsset.IsUnloaded;
    }

    /// <summary>
    /// アセットの読み込み
    /// </summary>
    private void _LoadAsset()
    {
        // Reset is what clears m_Asset, so a second call without a Reset in between is ignored.
        if(m_Asset != null)
        {
            DebugLog.LogWarning(LogLevel.Level0, "既にアセットが読み込まれています");
            return;
        }

        m_Asset = null;

        // フルーツのプレハブのファイル名リストを作成する
        var fruitsPrefabNameList = new List<string>();
        // Builds the base name followed by "0" through "9"; GetFruits uses the same pattern, so
        // index n maps to the prefab whose name ends in n.
        for (var i = 0; i < FruitsCnt; ++i)
        {
            fruitsPrefabNameList.Add(AssetBundleConstans.FruitsPrefabBaseName + i.ToString());
        }

        // フルーツのプレハブをアセットバンドルから読み込む
        // ゲーム開始時用データ
        var fruitsPrefabCallback = new System.Action<LoadAssetData>((LoadAssetData def ) =>
        {
            m_FruitsPrefabList = def.GetAssetList<GameObject>();

            // All three map-object callbacks call CreateMapObject, because their completion order
            // is not fixed. Its null and count checks make later calls create only what is still
            // missing. For example, if the cookie callback finishes first, the fruit loop runs
            // over the empty prefab list; the fruits are created when their own callback arrives.
            CreateMapObject();
        });

        // アセットバンドルから共通オブジェクトのプレハブを取得する
        // ゲーム開始時用データ
        var objCallback = new System.Action<LoadAssetData>((LoadAssetData def) =>
        {
            // This is the same name GetPCookie looks up in entry 2.
            m_PCookiePrefab = def.GetAsset<GameObject>(AssetBundleConstans.CharaMapObjPrefabList[2]);

            CreateMapObject();
        });

        var specialCookieCallback = new System.Action<LoadAssetData>((LoadAssetData def) =>
        {
            m_SPCookiePrefab = def.GetAsset<GameObject>("SuperPowerCookie");

            CreateMapObject();
        });

        // エフェクトとライトはゲーム中用データ
        // エフェクトの取得
        var effectCalllback = new Action<LoadAssetData>((LoadAssetData def) =>
        {
            // Appends one entry per asset; GetComponent returns null for an asset without an
            // Effect, and that null is still added.
            var objList = def.GetAssetList<GameObject>();
            foreach (var obj in objList)
            {
                m_EffectList.Add(obj.GetComponent<Effect>());
            }
        });

        // ライトの取得
        var lightCallback = new Action<LoadAssetData>((LoadAssetData def) =>
        {
            var lightList = def.GetAssetList<GameObject>();
            foreach (var obj in lightList)
            {
                m_LightList.Add(obj.GetComponent<PCE2Light>());
            }
        });

        // 各キャラクターのプレハブの取得
        // ゲーム開始時用データ
        var prefabCallback = new System.Action<LoadAssetData>((LoadAssetData def) =>
        {
            // アセットバンドルから各プレハブを取得する
            var assets = def.AssetList;
            // プール登録されているものを更新する
            foreach (var assetName in assets.Keys)
            {
                // Each asset name must match a ModelList member exactly, or Enum.Parse throws;
                // this callback serves both the character entry and the item entry.
                var prefabName = (CharacterModel.ModelList)Enum.Parse(typeof(CharacterModel.ModelList), assetName);
                // Only types already present in the pool receive the new prefab; other asset names
                // are skipped here.
                if (m_Setting.m_Pool.ContainsKey(prefabName))
                {
                    var pool = m_Setting.m_Pool[prefabName];
                    pool.m_Prefab = assets[assetName] as GameObject;
                    // Writing the entry back keeps the new prefab even if the pool entry is a
                    // value type copied out by the indexer.
                    m_Setting.m_Pool[prefabName] = pool;
                }
            }
        });

        // スキン用アセット読み込み
        var skinAssetBundleName = AssetBundleConstans.CharacterAssetBundleName + m_NowSkinName;
        // All six entries go out in one async request; IsLoaded passes the whole array to
        // IsLoadedDefine to tell when every one has completed.
        m_Asset = new LoadAssetDefine[6];
        m_Asset[0] = new LoadAssetDefine(prefabCallback, skinAssetBundleName, AssetBundleConstans.CharaPrefabList);
        m_Asset[1] = new LoadAssetDefine(prefabCallback, AssetBundleConstans.ItemAssetBundleName, AssetBundleConstans.CharaItemPrefabList);
        m_Asset[2] = new LoadAssetDefine(objCallback, skinAssetBundleName, AssetBundleConstans.CharaMapObjPrefabList);
        m_Asset[3] = new LoadAssetDefine(fruitsPrefabCallback, skinAssetBundleName, fruitsPrefabNameList.ToArray());
        m_Asset[4] = new LoadAssetDefine(effectCalllback, skinAssetBundleName, AssetBundleConstans.CharaEffectPrefabList);
        m_Asset[5] = new LoadAssetDefine(lightCallback, skinAssetBundleName, AssetBundleConstans.CharaLightPrefabList);
        ResourcesManager.Instance.LoadAssetAsync(m_Asset);

        // Because this goes through StaticManager, UnloadSkin releases it separately with
        // ReleaseAsset.
        m_SpCookieAsset = Singleton<StaticManager>.Instance.LoadAsset(specialCookieCallback, new string[] { "SuperPowerCookie" });
    }

    /// <summary>
    /// アップデート
    /// </summary>
    public void Update()
    {
        // キャラクター本体
        foreach (var model in m_ModelList.Values)
        {
            // Models receive the counter before it advances, so the first Update after Reset
            // passes 0.
            model.Update(m_UpdateCnt);
        }

        // Example: with the counter at int.MaxValue, the models receive int.MaxValue and the
        // counter then returns to 0 rather than wrapping to int.MinValue.
        if(m_UpdateCnt >= int.MaxValue)
        {
            m_UpdateCnt = 0;
        }
        else
        {
            ++m_UpdateCnt;
        }
    }

    /// <summary>
    /// キャラクターの登録(インスタンス生成)
    /// </summary>
    /// <param name="iId">オブジェクトID</param>
    /// <param name="iType">モデルの種類id</param>
    /// <param name="iUser">モデルの管理人</param>
    /// <param name="iDuration">モデルのアクティブ化を切り替えるフレーム間隔</param>
    /// <param name="iOffset">モデルのアクティブ化を切り替えるフレームの初期位置</param>
    /// <returns>生成したインスタンス</returns>
    public T Register<T>(int iId, CharacterModel.ModelList iType, CharacterObject iUser, int iDuration = 0, int iOffset = 0	) where T : CharacterModelBase, new()
    {
        // An existing id returns the registered model without checking iType; if that model is not
        // a T, the as cast yields null.
        if (m_ModelList.ContainsKey(iId))
        {
            return m_ModelList[iId] as T;
        }

        var IsGenerated = false;

        // モデルの管理インスタンスを生成
        T model = new T();

        // プールにあればプールから、なければ生成する
        var instance = m_Setting.GetInstance(iType);
        // A null from the pool means a fresh instance is built from the loaded bundle, which needs
        // the asset entries to have finished loading.
        if (instance == null)
        {
            // プレハブを取得する
            GameObject prefab = null;

            // ゴースト、爆弾チャン
            if (iType == PCE2.CharacterModel.ModelList.ItemGhost)
            {
                // Both item types come from entry 1: ItemGhost uses CharaItemPrefabList[1] and
                // ItemBomb uses [0].
                var assetIndex = 1;
                prefab = m_Asset[assetIndex].AssetData.GetAsset<GameObject>(AssetBundleConstans.CharaItemPrefabList[1]);
            }
            else if (iType == PCE2.CharacterModel.ModelList.ItemBomb)
            {
                var assetIndex = 1;
                prefab = m_Asset[assetIndex].AssetData.GetAsset<GameObject>(AssetBundleConstans.CharaItemPrefabList[0]);
            }
            else
            {
                var assetIndex = 0;
                // Other types index CharaPrefabList by the enum's integer value, so that list's
                // order must match ModelList.
                prefab = m_Asset[assetIndex].AssetData.GetAsset<GameObject>(AssetBundleConstans.CharaPrefabList[(int)iType]);
            }

            instance = UnityEngine.Object.Instantiate(prefab);
            // Instantiate gives the copy a "(Clone)" suffix; this restores the prefab's own name.
            instance.name = prefab.name;

            // Tells model.Instantiate whether the object was newly created or taken from the pool.
            IsGenerated = true;
        }

        // インスタンスを初期化
        model.Instantiate(instance, iUser, IsGenerated, iDuration, iOffset);


        // 管理リストに登録
        m_ModelList.Add(iId, model);

        // 返却
        return model;
    }

    /// <summary>
    /// 登録の解除
    /// </summary>
    public void Unregister(int iId)
    {
        if (!m_ModelList.ContainsKey(iId))
        {
            DebugLog.LogWarning(LogLevel.Level0, "オブジェクトID {0} は存在しません", iId);
            return;
        }

        var model = m_ModelList[iId];

        if (model != null)
        {
            model.Destroy();
        }

        m_ModelList.Remove(iId);
    }

    /// <summary>
    /// 登録済みの3Dモデルを全てアンロードする
    /// </summary>
    public void UnregisterAll()
    {
        foreach(var model in m_ModelList.Values)
        {
            model.Destroy();
        }

        m_ModelList.Clear();
    }

    /// <summary>
    /// 目玉の表示をON OFFする
    /// </summary>
    public void VisibleMedama(bool isVisible)
    {
        foreach (var model in m_ModelList)
        {
            // Searches each model's hierarchy for objects named "eye"; a null result is skipped.
            var objects = model.Value.Model.FindDeepArray("eye");
            if (objects != null)
            {
                foreach (var obj in objects)
                {
                    // Only eyes whose direct parent is active are toggled, so eyes under a hidden
                    // part keep their current state.
                    if (obj.transform.parent.gameObject.activeSelf)
                    {
                        obj.SetActive(isVisible);
                    }
                }
            }
        }
    }

    /// <summary>
    /// モデルの取得
    /// </summary>
    /// <param name="iId">オブジェクトID</param>
    /// <returns>3Dモデルインスタンス</returns>
    public CharacterModelBase GetModel(int iId)
    {
        if (!m_ModelList.ContainsKey(iId))
        {
            return null;
        }

        return m_ModelList[iId];
    }

    /// <summary>
    /// モデルの取得
    /// </summary>
    /// <param name="iId">オブジェクトID</param>
    /// <returns>3Dモデルインスタンス</returns>
    public T GetModel<T>(int iId) where T : CharacterModelBase
    {
        if (!m_ModelList.ContainsKey(iId))
        {
            return null;
        }

        // Returns null both when the id is missing and when the model is of another type; the
        // non-generic overload returns any model.
        if(m_ModelList[iId] is T == false)
        {
            return null;
        }

        return m_ModelList[iId] as T;
    }

    /// <summary>
    /// エフェクトの取得
    /// </summary>
    /// <returns>エフェクト</returns>
    public Effect[] GetEffectList()
    {
        // ToArray returns a new array, so callers cannot add to or remove from the manager's list.
        return m_EffectList.ToArray();
    }

    /// <summary>
    /// ライトの取得
    /// </summary>
    /// <returns>ライト</returns>
    public PCE2Light[] GetLightList()
    {
        return m_LightList.ToArray();
    }

    /// <summary>
    /// キャラクターの共通3Dオブジェクトの取得
    /// </summary>
    /// <returns>共通3Dオブジェクト</returns>
    public GameObject[] GetObjectList()
    {
        // Reads entry 2 directly, so the map-object load must have finished.
        return m_Asset[2].AssetData.GetAssets<GameObject>();
    }

    /// <summary>
    /// パックマンクッキーの取得
    /// </summary>
    /// <returns>パックマンクッキー</returns>
    public GameObject GetPCookie()
    {
        // Returns the prefab from the bundle, not the live instance that ShowPCookie moves.
        return m_Asset[2].AssetData.GetAsset<GameObject>(AssetBundleConstans.CharaMapObjPrefabList[2]);
    }

    /// <summary>
    /// フルーツのプレハブの取得
    /// </summary>
    /// <returns>共通3Dオブジェクト</returns>
    public GameObject GetFruits(int index)
    {
        // Index n maps to the base name followed by n, the same naming _LoadAsset used.
        return m_Asset[3].AssetData.GetAsset<GameObject>(AssetBundleConstans.FruitsPrefabBaseName + index.ToString());
    }

    /// <summary>
    /// パックマンクッキーの表示
    /// </summary>
    /// <param name="iPos">ポジション</param>
    /// <returns>キャラクター3Dオブジェクトの親のtransform</returns>
    public Transform ShowPCookie(Vector3 iPos)
    {
        // CreateMapObject must already have created the cookie; before that, m_PCookie is null.
        m_PCookie.transform.localPosition = iPos;
        m_PCookie.SetActive(true);

        return m_PCookie.transform;
    }

    /// <summary>
    /// パックマンクッキーの非表示
    /// </summary>
    public void HidePCookie()
    {
        // Hidden objects are parked at OutObjectPos as well as deactivated, the same place
        // CreateMapObject spawns them.
        m_PCookie.transform.localPosition = MapConstans.OutObjectPos;
        m_PCookie.SetActive(false);
    }

    /// <summary>
    /// マップオブジェクトの作成（ゲームシーン用）
    /// </summary>
    public void CreateMapObject()
    {
        // パックマンクッキー
        if (m_PCookiePrefab != null &&
            m_PCookie == null)
        {
            // 見えないところで作成
            m_PCookie = UnityEngine.Object.Instantiate(m_PCookiePrefab, MapConstans.OutObjectPos, Quaternion.identity) as GameObject;
            m_PCookie.SetActive(false);
            m_PCookie.name = m_PCookiePrefab.name;
        }

        // スペシャルクッキー
        if (m_SPCookiePrefab != null &&
            m_SPCookie == null)
        {
            // 見えないところで作成
            m_SPCookie = UnityEngine.Object.Instantiate(m_SPCookiePrefab, MapConstans.OutObjectPos, Quaternion.identity) as GameObject;
            m_SPCookie.SetActive(false);
            m_SPCookie.name = m_SPCookiePrefab.name;
        }

        if (m_FruitsList.Count != 0)
        {
            // 既に作成されているので処理しない
            return;
        }

        // フルーツ
        GameObject fruit = null;

        // プレハブの数だけ作成する
        foreach (var prefab in m_FruitsPrefabList)
        {
            // One instance per prefab, in prefab list order, so index n in ShowFruits addresses
            // the nth prefab returned by the fruits callback.
            fruit = UnityEngine.Object.Instantiate(prefab, MapConstans.OutObjectPos, Quaternion.identity) as GameObject;

            fruit.SetActive(false);
            fruit.name = prefab.name;

            m_FruitsList.Add(fruit);
        }
    }

    /// <summary>
    /// マップオブジェクトの開放
    /// </summary>
    public void DestroyMapObject()
    {
        // アイテムの表示非表示を管理している配列をクリアする前に
        // フルーツと特殊クッキーの破棄を行う
        if (m_PCookie != null)
        {
            UnityEngine.Object.Destroy(m_PCookie);
            m_PCookie = null;
        }
        if (m_SPCookie != null)
        {
            UnityEngine.Object.Destroy(m_SPCookie);
            m_SPCookie = null;
        }

        // フルーツ
        foreach (var fruts in m_FruitsList)
        {
            if (fruts != null)
            {
                UnityEngine.Object.Destroy(fruts);
            }
        }

        // Clearing the list lets a later CreateMapObject rebuild the fruits from the prefabs,
        // which are kept.
        m_FruitsList.Clear();
    }

    /// <summary>
    /// フルーツの表示
    /// </summary>
    /// <param name="index">フルーツの種類</param>
    /// <param name="iPos">ポジション</param>
    /// <returns>フルーツ3Dオブジェクトの親のtransform</returns>
    public Transform ShowFruits(int index, Vector3 iPos)
    {
        // Example: index 3 passes, while 10 or -1 logs a warning and returns null.
        if (index < 0 || index >= FruitsCnt)
        {
            DebugLog.LogWarning(LogLevel.Level0, "index({0})がフルーツの数({1})を超えているか、負数です", index, FruitsCnt);
            return null;
        }

        m_FruitsList[index].transform.localPosition = iPos;
        m_FruitsList[index].SetActive(true);

        return m_FruitsList[index].transform;
    }

    /// <summary>
    /// フルーツの非表示
    /// </summary>
    /// <param name="index">フルーツの種類</param>
    public void HideFruits(int index)
    {
        if (index < 0 || index >= FruitsCnt)
        {
            DebugLog.LogWarning(LogLevel.Level0, "index({0})がフルーツの数({1})を超えているか、負数です", index, FruitsCnt);
            return;
        }

        m_FruitsList[index].transform.localPosition = MapConstans.OutObjectPos;
        m_FruitsList[index].SetActive(false);
    }

    /// <summary>
    /// スペシャルパックマンクッキーの表示
    /// </summary>
    /// <param name="iPos">ポジション</param>
    /// <returns>キャラクター3Dオブジェクトの親のtransform</returns>
    public Transform ShowSPCookie(Vector3 iPos)
    {
        m_SPCookie.transform.localPosition = iPos;
        m_SPCookie.SetActive(true);

        return m_SPCookie.transform;
    }

    /// <summary>
    /// スペシャルパックマンクッキーの非表示
    /// </summary>
    public void HideSPCookie()
    {
        m_SPCookie.transform.localPosition = MapConstans.OutObjectPos;
        m_SPCookie.SetActive(false);
    }
}
