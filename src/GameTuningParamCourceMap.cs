using System;
using UnityEngine;

/// <summary>
/// 1コーステーブルのデータ構造定義
/// </summary>
/// <remarks>
/// データ設定ルール
///   タグ(Tag属性)のついたメンバが、設定可能パラメータとなる。
///   ゲーム開始時に各コースでの採用テーブルを、LIMITクラスに記録しMAP中で利用する
/// </remarks>
[System.Serializable]
public class GameTuningParamCourceMap
{
    /// <summary>コースマップID</summary>
    [Tag(Comment = "コースマップID")]
    public int courceMapId;

    /// <summary>マップ毎のデータテーブル</summary>
    [Tag(Comment = "マップ毎のゲーム設定テーブル")]
    public GameTuningParamMap[] paramMapTable;

    /// <summary>
    /// A long, so the conversion timestamp can be stored as a plain number in the table.
    /// </summary>
    [Tag(Comment = "コンバート日時")]
    public long convDateTime;

    #region パブリック関数

    /// <summary>
    /// 面数を取得
    /// </summary>
    /// <returns>面数</returns>
    public int GetMapNum()
    {
        return (paramMapTable == null) ? 0 : paramMapTable.Length;
    }

    /// <summary>
    /// マップパラメータを取得
    /// 時間稼ぎ対策でマップ数の上限でクランプ
    /// </summary>
    /// <param name="mapIndex">マップインデックス</param>
    /// <returns>マップパラメータ</returns>
    public GameTuningParamMap GetTuningParamMap(int mapIndex)
    {
        // With no maps this returns null. Otherwise an out-of-range index is clamped, so -1 gives
        // the first map and any index past the end gives the last.
        if (GetMapNum() == 0) return null;
        else return paramMapTable[Mathf.Clamp(mapIndex, 0, GetMapNum() - 1)];
    }
    #endregion
}
