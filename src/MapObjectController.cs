/*
 * Stores a GameFramework and hands it to each MapObject before adding the object to the base
 * controller. SetGameFramework must run before AddMapObject, or objects are given a null
 * framework.
 */
using UnityEngine;

public class MapObjectController : GameObjectControllerBase {
    // ゲームフレームワーク
    protected GameFramework _parentFramework;

    ///////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MapObjectController()
    {

    }


    /// <summary>
    /// ゲームフレームワークをセット
    /// フィールド側のシーン癖スクリプトでセットしている
    /// </summary>
    public void SetGameFramework(GameFramework framework)
    {
        _parentFramework = framework;
    }

    /// <summary>
    /// マップオブジェクトを追加
    /// </summary>
    public void AddMapObject(MapObject obj)
    {
        obj.SetParentFramework(_parentFramework);
        AddObject(obj);
    }

}
