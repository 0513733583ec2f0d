/*
 * Owns the map's loaded assets and the scene objects built from them. LoadMapSkin requests the
 * skin and effect bundles plus the maze prefab, and then, through _LoadMapAsset, the map asset
 * lists in fixed slots. LoadTunnelSkin does the same for the tunnel background. Callers poll
 * IsLoadedMap or IsLoadedTunnel before Register, CreateBackGround or the asset getters, because
 * these read the slots without waiting. Models built by Register are kept by map name in
 * m_ModelList until Unregister, UnregisterAll or a skin unload. Pause, Resume and SetGameProgress
 * fan out to the bass responder and equalizer arrays when those are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PCE2;
using PCE2.Define;
using PCE2.Pattern;
using RALDEDOR.Pattern;

public class MapModelManager : Singleton<MapModelManager>
{
    /// マップパーツ(GetParsList)の用途別の添字
    public enum MapPartsWallList
    {
        /// <summary>
        /// Each value is an index into the array returned by GetParsList, taken from
        /// PCE2.MapModel.ParsList so both stay in step.
        /// </summary>
        YellowCorner = (int)PCE2.MapModel.ParsList.Corner_in,    // 通路を内に囲む角
        RedCorner    = (int)PCE2.MapModel.ParsList.Corner_out_a, // それ以外の角
        Normal       = (int)PCE2.MapModel.ParsList.Horizon_a,    // 横の壁
        Breakble     = (int)PCE2.MapModel.ParsList.Vertical_a,   // 縦の壁
        Term         = (int)PCE2.MapModel.ParsList.Terminate_a,  // 終端
        Term2        = (int)PCE2.MapModel.ParsList.Terminate_b,  // 終端(反対側)
    }

    /// 崩壊マップパーツ(GetBreakParsList)の用途別の添字
    public enum MapBreakPartsWallList
    {
        /// <summary>
        /// Indexes into the array from GetBreakParsList, taken from PCE2.MapModel.BreakList.
        /// </summary>
        Breakble = (int)PCE2.MapModel.BreakList.LShape,   // 角
        Normal   = (int)PCE2.MapModel.BreakList.Straight, // 直線
    }

    /// マスク(GetMaskList)の添字
    public enum MaskList
    {
        Floor = (int)PCE2.MapModel.MaskList.Corner,
    }

    /// アセットバンドルの定義(マップ用)
    LoadAssetBundleDefine[]         m_MapDefine     = null;

    /// アセットバンドルの定義(背景用)
    LoadAssetBundleDefine           m_TunnelDefine  = null;

    /// アセットの定義(マップ用)
    LoadAssetDefine[]               m_MapAsset      = null;

    /// アセットの定義(背景用)
    LoadAssetDefine                 m_TunnelAsset   = null;

    /// アセットの定義(迷路用)
    LoadAssetDefine                 m_MazeAsset     = null;

    /// 背景のプレファブ
    GameObject                      m_BackGround    = null;

    /// 背景のアニメータ
    Animator                        m_BackGroundAnimator = null;

    /// サウンド・ギミックのプレファブ
    GameObject                      m_SoundGimmick  = null;

    /// 読み込んだスキン名
    string                          m_NowSkinName   = string.Empty;

    /// 読み込んだトンネルスキン名
    string                          m_NowTunnelName = string.Empty;

    /// バラバラに割れるマップかどうか
    public bool IsBreakMap
    {
        // Register reads this when it creates a model, so it has to be set before Register for the
        // map it should affect.
        get; set;
    }

    /// カラーバリエーション数
    public int MaxColorIndex
    {
        // Stays 1 from LoadMapSkin until the Setting asset's load callback replaces it with the
        // number of color variations.
        get; private set;
    }

    // ディクショナリID
    Dictionary<string, MapModel>    m_ModelList     = new Dictionary<string, MapModel>();

    // スピーカー
    BassResponder[] m_BassResponders = null;
    // グライコ
    GraphicalEqualizer[] m_GraphicalEqualizers = null;

    /// <summary>
    /// 終了
    /// </summary>
    public void    Terminate()
    {
        // Reset runs first because it still uses m_ModelList. Once the list is set to null below,
        // Reset, Register and the model lookups can no longer be called on this instance.
        this.Reset();

        m_MapDefine         = null;
        m_MazeAsset         = null;
        m_TunnelDefine      = null;
        m_ModelList         = null;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void    Reset()
    {
        // アセットを解放する
        m_MapAsset          = null;
        // Like m_MapAsset above, the reference is only dropped; no Release or bundle unload
        // happens here, that is left to UnloadMapSkin and UnloadTunnelSkin.
        m_TunnelAsset       = null;

        // Clears the lookup without calling Destroy on the models, unlike UnregisterAll, so their
        // GameObjects stay in the scene.
        m_ModelList.Clear();

        if( m_BackGround != null )
        {
            m_BackGroundAnimator = null;
            UnityEngine.Object.Destroy( m_BackGround );
            m_BackGround    = null;
        }

        if( m_SoundGimmick != null)
        {
            UnityEngine.Object.Destroy( m_SoundGimmick );
            m_SoundGimmick  = null;
        }
    }

    // スキンをロードする _/_/_/_/_/_/_/_/_/_/_/

    /// <summary>
    /// スキンをロードする(マップ用)
    /// </summary>
    public void LoadMapSkin( string iSkinName )
    {
        // A reload is allowed once the previous bundles are fully unloaded. UnloadMapSkin does not
        // null m_MapDefine, so this check on its unload state is what lets the next skin in.
        if( m_MapDefine != null && ResourcesManager.Instance.IsUnloadedDefine( m_MapDefine ) == false )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::LoadMapSkin\n既にアセットバンドルが読み込まれています" );
            return;
        }

        MaxColorIndex   = 1;
        m_MapDefine     = null;
        // Clearing m_MapAsset matters because _LoadMapAsset refuses to run while it is set. That
        // method also reads m_NowSkinName, which must be stored before the call.
        m_MapAsset      = null;
        m_NowSkinName   = iSkinName;

        // アセットバンドルの登録
        m_MapDefine = new LoadAssetBundleDefine[ 2 ];
        // The skin bundle name is the map prefix plus the skin name. The shared effect bundle is
        // loaded beside it because the Effect slot in _LoadMapAsset reads from it.
        m_MapDefine[ 0 ] = new LoadAssetBundleDefine( AssetBundleConstans.MapAssetBundleName + iSkinName );
        m_MapDefine[ 1 ] = new LoadAssetBundleDefine( AssetBundleConstans.MapEffectAssetBundleName );

        // アセットバンドルのロードリクエスト
        ResourcesManager.Instance.LoadAssetBundle( m_MapDefine );

        // アセットバンドルから迷路アセットをロード
        m_MazeAsset = Singleton<StaticManager>.Instance.LoadAsset( AssetBundleConstans.MapMazeAsset );

        // マップアセットのロード
        this._LoadMapAsset();
    }

    /// <summary>
    /// スキンをロードする(背景用)
    /// </summary>
    public void LoadTunnelSkin( string iSkinName )
    {
        // Unlike the map check, this reads m_TunnelDefine directly. A previous tunnel skin must be
        // fully unloaded before another can be requested.
        if( m_TunnelDefine != null && m_TunnelDefine.IsUnloaded == false )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::LoadTunnelSkin\n既にアセットバンドルが読み込まれています" );
            return;
        }

        m_TunnelDefine  = null;
        m_TunnelAsset   = null;
        m_NowTunnelName = iSkinName;

        // アセットバンドルの登録
        m_TunnelDefine = new LoadAssetBundleDefine( AssetBundleConstans.TunnelAssetBundleName + iSkinName );

        // アセットバンドルのロードリクエスト
        ResourcesManager.Instance.LoadAssetBundle( m_TunnelDefine );

        // 背景アセットのロード
        this._LoadTunnelAsset();
    }    

    // スキンをアンロードする _/_/_/_/_/_/_/_/_/_/_/

    /// <summary>
    /// スキンをアンロードする(マップ用)
    /// </summary>
    public void UnloadMapSkin()
    {
        // IsLoadedMap also returns false while loading is still in progress, so an unload asked
        // for mid-load is dropped with a warning.
        if( this.IsLoadedMap() == false )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::UnloadMapSkin\nスキンが読み込まれていません" );
            return;
        }

        // アセットバンドルをアンロードする
        ResourcesManager.Instance.UnloadAssetBundle( m_MapDefine );

        // 迷路アセットを解放する
        Singleton<StaticManager>.Instance.ReleaseAsset( m_MazeAsset );

        // マップアセットを解放する
        for( int i = 0; i < m_MapAsset.Length; i++ )
        {
            // Each slot's Release runs before the slot is cleared. Leaving m_MapAsset null
            // afterwards is what lets _LoadMapAsset run on the next LoadMapSkin.
            m_MapAsset[ i ].Release();
            m_MapAsset[ i ] = null;
        }
        m_MapAsset      = null;

        // コンテナの中身を削除する
        m_ModelList.Clear();

        // サウンドギミックを削除する
        this.DestroySoundGimmick();
    }

    /// <summary>
    /// スキンをアンロードする(背景用)
    /// </summary>
    public void UnloadTunnelSkin()
    {
        if( this.IsLoadedTunnel() == false )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::UnloadTunnelSkin\nスキンが読み込まれていません" );
            return;
        }

        // アセットバンドルをアンロードする
        ResourcesManager.Instance.UnloadAssetBundle( m_TunnelDefine );

        // マップアセットを解放する
        m_TunnelAsset.Release();
        // m_TunnelDefine is kept, so LoadTunnelSkin's guard checks its unload state before
        // allowing another skin.
        m_TunnelAsset = null;
    }

    // 読み込まれているかどうか _/_/_/_/_/_/_/_/_/_/_/

    /// <summary>
    /// 読み込んでいるかどうか(マップ用)
    /// </summary>
    public bool IsLoadedMap()
    {
        if( m_MapDefine == null || m_MazeAsset == null )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::IsLoadedMap\nアセットバンドルが定義されていません" );
            return false;
        }
        if( m_MapAsset  == null )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::IsLoadedMap\nアセットが定義されていません" );
            return false;
        }

        // Both bundles, every map asset slot and the maze prefab must have finished; a single
        // pending one keeps this false.
        return ResourcesManager.Instance.IsLoadedDefine( m_MapDefine ) && ResourcesManager.Instance.IsLoadedDefine( m_MapAsset ) && m_MazeAsset.IsDone;
    }

    /// <summary>
    /// アンロード中かどうか(マップ用)
    /// </summary>
    public bool IsUnloadingMap()
    {
        // With nothing defined there is nothing to unload, so this reports false here and
        // IsUnloadedMap reports true for the same case.
        if( m_MapDefine == null || m_MazeAsset == null )
        {
            return false;
        }

        bool defineFlag = ResourcesManager.Instance.IsUnloadingDefine( m_MapDefine );
        bool mazeFlag = m_MazeAsset.IsUnloading;

        return ( defineFlag || mazeFlag );
    }

    /// <summary>
    /// アンロード完了かどうか(マップ用)
    /// </summary>
    public bool IsUnloadedMap()
    {
        if( m_MapDefine == null || m_MazeAsset == null )
        {
            return true;
        }

        bool defineFlag = ResourcesManager.Instance.IsUnloadedDefine( m_MapDefine );
        bool mazeFlag = m_MazeAsset.IsUnloaded;

        // Both the bundles and the maze asset must report unloaded; the map asset slots are not
        // checked here.
        return ( defineFlag && mazeFlag );
    }

    /// <summary>
    /// 読み込んでいるかどうか(背景用)
    /// </summary>
    public bool IsLoadedTunnel()
    {
        if( m_TunnelDefine == null )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::IsLoadedTunnel\nアセットバンドルが定義されていません" );
            return false;
        }
        if( m_TunnelAsset  == null )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::IsLoadedTunnel\nアセットが定義されていません" );
            return false;
        }

        return m_TunnelDefine.IsDone && m_TunnelAsset.IsDone;
    }

    /// <summary>
    /// アンロード中かどうか(背景用)
    /// </summary>
    public bool IsUnloadingTunnel()
    {
        if( m_TunnelDefine == null )
        {
            return false;
        }

        // Only the bundle state is checked; the background asset is not looked at here.
        return m_TunnelDefine.IsUnloading;
    }

    /// <summary>
    /// アンロード完了かどうか(背景用)
    /// </summary>
    public bool IsUnloadedTunnel()
    {
        if( m_TunnelDefine == null )
        {
            return true;
        }

        return m_TunnelDefine.IsUnloaded;
    }

    // ロードリクエスト _/_/_/_/_/_/_/_/_/_/_/

    /// <summary>
    /// マップアセットをロードリクエストする
    /// </summary>
    void    _LoadMapAsset()
    {	
        // Called only from LoadMapSkin after it clears m_MapAsset, so this guard stops a second
        // request for the same slots.
        if( m_MapAsset != null )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::_LoadMapAsset\n既にアセットが読み込まれています" );
            return;            
        }

        // Runs when the Setting slot finishes loading and copies the number of color variations
        // into MaxColorIndex; for example, three variations give 3.
        System.Action< LoadAssetData > callback =
                ( def ) =>
                {
                    var colorSetting = def.GetAsset< MapColorSetting >( AssetBundleConstans.MapColorSetting );
                    this.MaxColorIndex = colorSetting.m_Variation.Count;
                };

        m_MapAsset      = null;
        // The slots are the MapAssetDefine values, which the getters below read.
        m_MapAsset      = new LoadAssetDefine[ (int)PCE2.MapModel.MapAssetDefine.MaxDefine ];
        // Every slot except Effect reads from the current skin's bundle, while Effect uses the
        // shared effect bundle. Pattern asks for the names from
        // MapBlockTypeUtility.GetBlockTypeList.
        m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Parts ] = new LoadAssetDefine( AssetBundleConstans.MapAssetBundleName + m_NowSkinName, AssetBundleConstans.MapPartsAssetList );
        m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Pattern ] = new LoadAssetDefine( AssetBundleConstans.MapAssetBundleName + m_NowSkinName, MapBlockTypeUtility.GetBlockTypeList() );
        m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Effect ] = new LoadAssetDefine( AssetBundleConstans.MapEffectAssetBundleName, AssetBundleConstans.MapEffectAssetList );
        m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Light ] = new LoadAssetDefine( AssetBundleConstans.MapAssetBundleName + m_NowSkinName, AssetBundleConstans.MapLightPrefabList );
        m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.DmgFx ] = new LoadAssetDefine( AssetBundleConstans.MapAssetBundleName + m_NowSkinName, AssetBundleConstans.MapDmgFxAssetList );
        // Setting is the only slot given the callback, so MaxColorIndex updates only when that
        // asset arrives.
        m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Setting ] = new LoadAssetDefine( callback, AssetBundleConstans.MapAssetBundleName + m_NowSkinName, AssetBundleConstans.MapColorSetting );
        m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Mask ] = new LoadAssetDefine( AssetBundleConstans.MapAssetBundleName + m_NowSkinName, AssetBundleConstans.MaskFloor );
        m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Break ] = new LoadAssetDefine( AssetBundleConstans.MapAssetBundleName + m_NowSkinName, AssetBundleConstans.MapBreakAssetList );
        ResourcesManager.Instance.LoadAssetAsync( m_MapAsset );
    }

    /// <summary>
    /// 背景用アセットをロードリクエストする
    /// </summary>
    void    _LoadTunnelAsset()
    {
        if( m_TunnelAsset != null )
        {
            DebugLog.LogWarning( LogLevel.Level0, "[MapModelManager]::_LoadTunnelAsset\n既にアセットが読み込まれています" );
            return;
        }

        m_TunnelAsset   = null;
        m_TunnelAsset   = new LoadAssetDefine( AssetBundleConstans.TunnelAssetBundleName + m_NowTunnelName, AssetBundleConstans.MapBGEffectAsset );
        ResourcesManager.Instance.LoadAssetAsync( m_TunnelAsset , false );
    }

    // 背景を作成する _/_/_/_/_/_/_/_/_/_/_/

    /// <summary>
    /// 背景を作成する
    /// </summary>
    public void CreateBackGround()
    {
        // Needs the tunnel asset loaded, with IsLoadedTunnel true; with m_TunnelAsset null this
        // line throws.
        GameObject resource = m_TunnelAsset.AssetData.GetAsset< GameObject >( AssetBundleConstans.MapBGEffectAsset );
        m_BackGround = GameObject.Instantiate( resource );
        m_BackGround.name = AssetBundleConstans.MapBGEffectAsset;
        if( m_BackGround && m_BackGround.transform.GetChild(0) )
        {
            // The Animator is taken from the first child, not the root, and
            // SetBackGroundAnimationSpeed drives it.
            m_BackGroundAnimator = m_BackGround.transform.GetChild(0).GetComponent<Animator>();
        }
    }

    // サウンド・ギミックを作成する _/_/_/_/_/_/_/_/_/_/_/

    /// <summary>
    /// サウンド・ギミックを作成する
    /// </summary>
    public void CreateSoundGimmick()
    {
    }

    /// <summary>
    /// サウンド・ギミックを削除する
    /// </summary>
    public void DestroySoundGimmick()
    {
        if( m_SoundGimmick != null )
        {
            UnityEngine.Object.Destroy( m_SoundGimmick );
            m_SoundGimmick = null;
            // From here on, Pause, Resume and SetGameProgress skip the bass responders because
            // they check for null.
            m_BassResponders = null;
        }
    }

    /// <summary>
    /// トンネルの表示のオンオフを設定する
    /// </summary>
    public void SetVisibleTunnel( bool isVisible )
    {
        if( m_BackGround != null )
        {
            m_BackGround.SetActive( isVisible );
        }
    }


    /// <summary>
    /// トンネルを削除する
    /// </summary>
    public void DestoryTunnel()
    {
        // The sound gimmick goes first. Then the background, its animator and the equalizer array
        // are dropped together, so Pause, Resume and SetGameProgress skip the equalizers
        // afterwards.
        this.DestroySoundGimmick();

        if( m_BackGround != null )
        {
            m_BackGroundAnimator = null;
            UnityEngine.Object.Destroy( m_BackGround );
            m_BackGround = null;
            m_GraphicalEqualizers    = null;
        }
    }

    // モデルの登録と解除 _/_/_/_/_/_/_/_/_/_/_/

    /// <summary>
    /// モデルを登録する
    /// </summary>
    public MapModel Register( MapSetting iSetting )
    {
        // 指定のモデルがすでに登録されていれば
        if( m_ModelList.ContainsKey( iSetting.m_MapName ) == true )
        {
            // A second setting with an already registered map name returns the existing model
            // unchanged, and the new setting is ignored.
            return m_ModelList[ iSetting.m_MapName ];
        }

        // Requires IsLoadedMap, because the maze prefab is read from m_MazeAsset without checking
        // that it has finished.
        GameObject resource = m_MazeAsset.AssetData.GetAsset< GameObject >( AssetBundleConstans.MapMazeAsset );
        GameObject map = UnityEngine.Object.Instantiate( resource );
        map.name = iSetting.m_MapName;
        MapModel mapModel = map.GetComponent< MapModel >();
        mapModel.Setting = iSetting;
        // IsBreakMap is read here once; changing it later does not affect this model.
        mapModel.Create( map, IsBreakMap );

        // 要素を追加
        m_ModelList.Add( iSetting.m_MapName , mapModel );
        return mapModel;
    }

    /// <summary>
    /// モデルを解除する
    /// </summary>
    public void Unregister( string iName )
    {
        if( m_ModelList.ContainsKey( iName ) == false )
        {
            // Unknown names are logged as errors and otherwise ignored.
            DebugLog.LogError( "オブジェクトID {0} は存在しません", iName );
            return;
        }

        MapModel mapModel = m_ModelList[ iName ];
        mapModel.Destroy();

        // アクセス用の変数を削除
        mapModel = null;

        // 要素を削除
        m_ModelList.Remove( iName );
    }

    /// <summary>
    /// 登録されているモデルを全て解除
    /// </summary>
    public void UnregisterAll()
    {
        // Destroy runs for every model first, and the dictionary is cleared after the loop, since
        // removing entries inside the foreach would throw.
        foreach( var mapModel in m_ModelList.Values )
        {
            mapModel.Destroy();
        }

        m_ModelList.Clear();
    }

    /// <summary>
    /// モデルを取得する
    /// </summary>
    public MapModel GetModel( string iName )
    {
        if( m_ModelList.ContainsKey( iName ) == false )
        {
            // Unlike Unregister, a missing name is not logged; callers get null.
            return null;
        }

        return m_ModelList[ iName ];
    }

    /// <summary>
    /// マップパーツリストを返す
    /// </summary>
    public GameObject[] GetParsList()
    {
        int index = (int)PCE2.MapModel.MapAssetDefine.Parts;
        // This and the other list getters below index m_MapAsset directly, so they need
        // IsLoadedMap to be true. They throw if the map skin was never loaded or has been
        // unloaded.
        return m_MapAsset[ index ].AssetData.GetAssets< GameObject >();
    }

    /// <summary>
    /// 割れるマップのパーツリストを返す
    /// </summary>
    public GameObject[] GetBreakParsList()
    {
        return m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Break ].AssetData.GetAssets< GameObject >();
    }

    /// <summary>
    /// マスクリストを返す
    /// </summary>
    public GameObject[] GetMaskList()
    {
        return m_MapAsset[ (int)PCE2.MapModel.MapAssetDefine.Mask ].AssetData.GetAssets< GameObject >();
    }

    /// <summary>
    /// マップパターンリストを返す
    /// </summary>
    public GameObject[] GetPatternList()
    {
        int index = (int)PCE2.MapModel.MapAssetDefine.Pattern;
        return m_MapAsset[ index ].AssetData.GetAssets< GameObject >();
    }

    /// <summary>
    /// マップエミッションリストを返す
    /// </summary>
    public GameObject[] GetEffectList()
    {
        int index = (int)PCE2.MapModel.MapAssetDefine.Effect;
        return m_MapAsset[ index ].AssetData.GetAssets< GameObject >();
    }

    /// <summary>
    /// マップライトリストを返す
    /// </summary>
    public PCE2Light[] GetLightList()
    {
        int index = (int)PCE2.MapModel.MapAssetDefine.Light;
        if( m_MapAsset != null )
        {
            // Keeps only light prefabs that carry a PCE2Light component and returns those
            // components. A null m_MapAsset gives null instead of an exception.
            return m_MapAsset[ index ].AssetData.GetAssets< GameObject >()
                                .Where( (obj) => obj.GetComponent< PCE2Light >() != null )
                                .Select( ( obj ) => obj.GetComponent< PCE2Light >() )
                                .ToArray();
        }

        return null;
    }

    /// <summary>
    /// マップダメージエフェクトリストを返す
    /// </summary>
    public GameObject[] GetDmgFxList()
    {
        int index = (int)PCE2.MapModel.MapAssetDefine.DmgFx;
        return m_MapAsset[ index ].AssetData.GetAssets< GameObject >();
    }

    /// <summary>
    /// マップカラー設定を返す
    /// </summary>
    public MapColorSetting GetColorSetting()
    {
        int index = (int)PCE2.MapModel.MapAssetDefine.Setting;
        // Reads the same asset whose load callback set MaxColorIndex.
        return m_MapAsset[ index ].AssetData.GetAsset< MapColorSetting >( AssetBundleConstans.MapColorSetting );
    }

    /// <summary>
    /// ポーズ
    /// </summary>
    public void Pause()
    {
        if( this.m_BassResponders != null )
        {
            foreach( var responder in this.m_BassResponders )
            {
                responder.Pause();
            }
        }

        if( this.m_GraphicalEqualizers != null )
        {
            foreach( var responder in this.m_GraphicalEqualizers )
            {
                responder.Pause();
            }
        }
    }

    /// <summary>
    /// ポーズ解除
    /// </summary>
    public void Resume()
    {
        if( this.m_BassResponders != null )
        {
            foreach( var responder in this.m_BassResponders )
            {
                responder.Resume();
            }
        }

        if( this.m_GraphicalEqualizers != null )
        {
            foreach( var responder in this.m_GraphicalEqualizers )
            {
                responder.Resume();
            }
        }
    }

    /// <summary>
    /// ゲームの進行度を設定する
    /// </summary>
    public void SetGameProgress( float gameProgress )
    {
        // Progress is clamped to 0..1 before it is handed out; for example, 1.3 becomes 1 and -0.2
        // becomes 0.
        float value = Mathf.Clamp01( gameProgress );

        if( this.m_BassResponders != null )
        {
            foreach( var responder in this.m_BassResponders )
            {
                responder.GameProgress = value;
            }
        }

        if( this.m_GraphicalEqualizers != null )
        {
            foreach( var responder in this.m_GraphicalEqualizers )
            {
                responder.GameProgress = value;
            }
        }
    }
    public void SetBackGroundAnimationSpeed( float speed )
    {
        if( m_BackGroundAnimator == null )
        {
            return;
        }
        // Sets the Animator float parameter named Speed. Before CreateBackGround or after
        // DestoryTunnel the call does nothing.
        m_BackGroundAnimator.SetFloat("Speed",speed);
    }
}
