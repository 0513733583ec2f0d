/*
 * Loads the map data files listed for the current course as one request on the static bundle. Load
 * looks up the course id, its tuning entry and the course's map table, and turns each map id into
 * a file name kept in FileNameList. It then hands the names and the caller's callback to
 * StaticManager, and the state checks follow that single request.
 */
using System.Collections.Generic;
using System.Linq;
using PCE2;

public class MapSettingManager : Singleton<MapSettingManager>
{
    /// アセットの定義
    LoadAssetDefine                 m_Asset         = null;

    /// ファイル名リスト
    public List< string >           FileNameList
    {
        get; private set;
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void    Terminate()
    {
        this.Reset();

        m_Asset         = null;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void    Reset()
    {        
    }

    /// <summary>
    /// 読み込む
    /// </summary>
    public void Load( System.Action< LoadAssetData > iCallback )
    {
        // すでに読み込まれていれば
        if( m_Asset != null && m_Asset.IsUnloaded == false )
        {
            DebugLog.LogWarning( LogLevel.Level0, "既にアセットが読み込まれています" );
            return;
        }

        m_Asset = null;

        // ロードスタックを作る
        if( FileNameList == null )
        {
            FileNameList = new List< string >();
        }
        // FileNameList is reused and emptied on each Load, so it lists only the names of the
        // latest request.
        FileNameList.Clear();

        // 今のコース情報を取得する
        int cource = Singleton< Property >.Instance.GameSetting.GetGameModeSetting().GetCourceId();
        var param = SingletonMonoBehaviour< Framework >.Instance.GetGameTuningParam();

        var mapCource = param.GetTuningParamCource( cource );
        // A missing course or map table ends Load silently with m_Asset null. The callback is then
        // not called, IsLoaded stays false and IsUnloaded reports true.
        if( mapCource == null )
        {
            return;
        }

        var mapIndexTable = param.GetTuningParamCourceMap( mapCource.courceMapId );
        if( mapIndexTable == null )
        {
            return;
        }

        for( int i = 0; i < mapIndexTable.paramMapTable.Length; i++ )
        {
            var map = mapIndexTable.paramMapTable[ i ];
            // D4 pads the id to at least four digits: mapId 7 gives map_0007, while 12345 stays
            // map_12345.
            string fileName =  string.Format( "map_{0:D4}", map.mapId );
            this.FileNameList.Add( fileName );
        }

        // m_Asset stays set after Unload, so the guard at the top of Load lets a new request
        // through only once this one reports unloaded.
        m_Asset = Singleton< StaticManager >.Instance.LoadAsset( iCallback, this.FileNameList.ToArray() );
    }

    /// <summary>
    /// 解放する
    /// </summary>
    public void Unload()
    {
        // まだ読み込まれていなければ
        if( this.m_Asset == null || this.m_Asset.IsDone == false )
        {
            DebugLog.LogWarning( LogLevel.Level0, "アセットが読み込まれていません" );
            return;
        }

        // アセットを解放する
        Singleton< StaticManager >.Instance.ReleaseAsset( m_Asset );
    }

    /// <summary>
    /// 読み込んでいるかどうか
    /// </summary>
    public bool IsLoaded()
    {
        if( this.m_Asset == null )
        {
            DebugLog.LogWarning( LogLevel.Level0, "アセットが定義されていません" );
            return false;
        }

        return this.m_Asset.IsDone;
    }

    /// <summary>
    /// アンロード中かどうか
    /// </summary>
    public bool IsUnloading()
    {
        if( this.m_Asset == null )
        {
            return false;
        }

        return this.m_Asset.IsUnloading;
    }

    /// <summary>
    /// アンロード済みかどうか
    /// </summary>
    public bool IsUnloaded()
    {
        if( this.m_Asset == null )
        {
            return true;
        }

        return this.m_Asset.IsUnloaded;
    }
}
