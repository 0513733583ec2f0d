/*
 * Holds one slanted-map setting: a world shift, the maze tilt, a camera size used when perspective
 * is disabled (18 by default), a 2D character tilt ID, a jump height ratio for moving between
 * maps, and an extra maze light angle. Set overwrites this instance with another instance's
 * values.
 */
using System;
using UnityEngine;

/// <summary>
/// 傾斜マップ用データ
/// </summary>
[System.Serializable]
public class SlantData
{
    /// <summary>ID</summary>
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;

    #region Public パブリック変数

    /// <summary>ワールド座標シフト量</summary>
    [Tag(tagName = "Default", Comment = "ワールド座標シフト量")]
    public Vector3 _shiftPos;

    /// <summary>メイズ回転角度</summary>
    [Tag(tagName = "Default", Comment = "メイズ回転角度")]
    public Vector3 _slantRot;

    /// <summary>パースを無効化するかどうか</summary>
    [Tag(tagName = "Default", Comment = "カメラのパースを無効化する")]
    public bool _isDisablePerspectiveCamera;

    /// <summary>パースがかかっているときのカメラのサイズ</summary>
    [Tag(tagName = "Default", Comment = "カメラのパース無効化時のサイズ")]
    public float _disablePerspectiveCameraSize = 18f;

    /// <summary>2Dキャラ回転ID</summary>
    [Tag(tagName = "Default", Comment = "2Dキャラ傾きID")]
    public int _slantCharaRotId;

    /// <summary>別のマップに移動する際に、高く飛べるように設定するジャンプ時の高度倍率</summary>
    [Tag(tagName = "Default", Comment = "大面更新時のキャラジャンプ高度倍率")]
    public float _moveOtherMapJumpRatio;

    /// <summary>追加メイズライト変更</summary>
    [Tag(tagName = "Default", Comment = "メイズライトの追加角度")]
    public Vector3 _additionalMazeLightAngle = Vector3.zero;
    #endregion

    /// <summary>
    /// データ複製
    /// </summary>
    /// <param name="data">複製元</param>
    public void Set(SlantData data)
    {
        // Copies all eight fields, and each is a value type, so afterwards the two instances share
        // no state. A null data throws NullReferenceException here, before anything has been
        // changed. Any field added to the class must also be copied in this method, or Set will
        // leave it unchanged.
        _id = data._id;
        _shiftPos = data._shiftPos;
        _slantRot = data._slantRot;
        _isDisablePerspectiveCamera = data._isDisablePerspectiveCamera;
        _disablePerspectiveCameraSize = data._disablePerspectiveCameraSize;
        _slantCharaRotId = data._slantCharaRotId;
        _moveOtherMapJumpRatio = data._moveOtherMapJumpRatio;
        _additionalMazeLightAngle = data._additionalMazeLightAngle;
    }
}
