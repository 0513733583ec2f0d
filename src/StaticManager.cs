/*
 * Serves assets out of two shared bundles, the static bundle and the target static one. The first
 * LoadAsset call with no bundle defined calls Load, which requests both bundles. Each LoadAsset
 * then issues its own asynchronous asset request and returns the define for polling. ReleaseAsset
 * unloads such a request, and the state checks combine both bundles.
 */
using UnityEngine;
using System.Linq;
using PCE2.Define;

public class StaticManager : Singleton< StaticManager >
{
    // 所持するアセットバンドル
    private LoadAssetBundleDefine   m_Define        = null;
    private LoadAssetBundleDefine   m_DefineTarget  = null;

    /// <summary>
    /// 終了
    /// </summary>
    public void Terminate()
    {
        // Only drops the references; Unload unloads the bundles, not this method.
        m_Define        = null;
        m_DefineTarget  = null;
    }

    /// <summary>
    /// 静的配置アセットを一件ロードする
    /// </summary>
    public LoadAssetDefine LoadAsset( string iAssetName, System.Action< LoadAssetData > iCallback = null )
    {
        return this.LoadAsset( iCallback, false, iAssetName );
    }

    /// <summary>
    /// 静的配置アセットを複数件ロードする
    /// </summary>
    public LoadAssetDefine LoadAsset( System.Action< LoadAssetData > iCallback = null, params string[] iAssetName )
    {
        // Both convenience overloads pass false, so they always read from the static bundle; only
        // the three-argument form can reach the target bundle.
        return this.LoadAsset( iCallback, false, iAssetName );
    }

    /// <summary>
    /// 静的配置アセットを複数件ロードする
    /// </summary>
    public LoadAssetDefine LoadAsset( System.Action< LoadAssetData > iCallback = null, bool bTarget = false, params string[] iAssetName )
    {
        // Both bundles are requested lazily, on the first asset load after start or after
        // Terminate.
        if( m_Define == null )
        {
            this.Load();
        }

        string bundleName = bTarget ? AssetBundleConstans.TargetStaticAssetBundleName : AssetBundleConstans.StaticAssetBundleName;

        LoadAssetDefine define  = new LoadAssetDefine( iCallback, bundleName, iAssetName );
        ResourcesManager.Instance.LoadAssetAsync( define, false );
        return define;
    }

    /// <summary>
    /// 静的配置アセットを解放
    /// </summary>
    public void ReleaseAsset( LoadAssetDefine iDefine )
    {
        // Requests whose bundle name doesn't contain the static bundle name are ignored, so
        // defines from other bundles pass through untouched.
        if( iDefine.AssetBundleName.Contains( AssetBundleConstans.StaticAssetBundleName ) == false )
        {
            return;
        }

        ResourcesManager.Instance.UnloadAsset( iDefine );
    }

    /// <summary>
    /// 読み込む
    /// </summary>
    public void Load()
    {
        // アセットバンドルを登録
        m_Define = new LoadAssetBundleDefine( AssetBundleConstans.StaticAssetBundleName );

        // 読み込みリクエスト
        ResourcesManager.Instance.LoadAssetBundle( m_Define );
        m_DefineTarget = new LoadAssetBundleDefine( AssetBundleConstans.TargetStaticAssetBundleName );
        ResourcesManager.Instance.LoadAssetBundle( m_DefineTarget );
    }

    /// <summary>
    /// 解放する
    /// </summary>
    public void Unload()
    {
        // アセットバンドルを解放
        ResourcesManager.Instance.UnloadAssetBundle( m_Define );
        ResourcesManager.Instance.UnloadAssetBundle( m_DefineTarget );
    }

    /// <summary>
    /// 読み込んでいるかどうか
    /// </summary>
    public bool IsLoaded()
    {
        if( m_Define == null )
        {
            // With nothing requested yet this reports loaded, and IsUnloaded also reports true for
            // the same case.
            return true;
        }

        return m_Define.IsDone && m_DefineTarget.IsDone;
    }

    /// <summary>
    /// アンロード中かどうか
    /// </summary>
    public bool IsUnloading()
    {
        if( m_Define == null )
        {
            return false;
        }

        return m_Define.IsUnloading || m_DefineTarget.IsUnloading;
    }

    /// <summary>
    /// アンロード済みかどうか
    /// </summary>
    public bool IsUnloaded()
    {
        if( m_Define == null )
        {
            return true;
        }

        return m_Define.IsUnloaded && m_DefineTarget.IsUnloaded;
    }
}
