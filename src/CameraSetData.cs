/*
 * One row of a camera-setting table that links an event ID to a processing ID and a parameter ID,
 * both starting at 0. Clone makes a memberwise copy.
 */
using System;
using UnityEngine;

/// <summary>
/// カメラ設定テーブルのデータ構造定義
/// </summary>
/// <remarks>
/// データ設定ルール
///   タグ(Tag属性)のついたメンバが、設定可能パラメータとなる。
/// </remarks>
[System.Serializable]
public class CameraSetData : ICloneable
{
    /// <summary>コメント</summary>
    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;

    /// <summary>イベントID</summary>
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;

    /// <summary>カメラ処理ID</summary>
    [Tag(tagName = "Default", Comment = "処理ID")]
    public int _execId = 0;

    /// <summary>パラメータID</summary>
    [Tag(tagName = "Default", Comment = "パラメータID")]
    public int _paramId = 0;

    /// <summary>コンストラクタ</summary>
    public CameraSetData()
    {
    }

    /// <summary>
    /// オブジェクトの複製
    /// </summary>
    /// <returns>複製オブジェクト</returns>
    public object Clone()
    {
        // Every field is either a value type or an immutable string, so this memberwise copy
        // shares no mutable state with its source.
        return MemberwiseClone();
    }
}
