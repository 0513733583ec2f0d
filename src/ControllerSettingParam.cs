/*
 * Holds controller vibration settings as two Inspector tables. The first has timing entries that
 * each carry an ID. The second has vibration entries, each with its own ID, two strength curves
 * and a duration in frames.
 */
using UnityEngine;

[CreateAssetMenu]
public class ControllerSettingParam : ScriptableObject
{
    /// <summary>
    /// The separator attribute groups the tagged fields that follow under the vibration heading.
    /// </summary>
    [TagSeparator(tagSeparator = "振動パラメータ")]
    // ゲーム中の振動タイミングに振動データを対応付けるテーブル
    [Tag(tagName = "Default", Comment = "振動タイミング")]
    public VibrateTypeData[] _vibrateTypeDataTbl;

    // 振動データを複数格納するテーブル
    [Tag(tagName = "Default", Comment = "振動データ")]
    public VibrateData[] _vibrateDataTbl;
}

/// <summary>
/// 振動タイミングと振動データテーブルを引くためのIDを対応づける振動データクラス
/// </summary>
[System.Serializable]
public class VibrateTypeData
{
    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;          // コメント
    /// <summary>
    /// Its label ties this value to the _id of an entry in _vibrateDataTbl.
    /// </summary>
    [Tag(tagName = "Default", Comment = "対応付ける振動データのID")]
    public int _id;                   // 本データを引くためのID
}


/// <summary>
/// 振動データテーブルへ格納されている振動データクラス
/// </summary>
[System.Serializable]
public class VibrateData
{
    /// <summary>コメント</summary>
    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;

    /// <summary>ID</summary>
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;

    /// <summary>振動ポイント曲線データ</summary>
    [Tag(tagName = "Default", Comment = "振動の強さ曲線(1)")]
    public AnimationCurve _vibrateAnim1;

    /// <summary>振動ポイント曲線データ</summary>
    [Tag(tagName = "Default", Comment = "振動の強さ曲線(2)")]
    public AnimationCurve _vibrateAnim2;

    /// <summary>振動の強さ曲線の時間（フレーム）</summary>
    [Tag(tagName = "Default", Comment = "振動時間（フレーム）")]
    public float _vibrateTime;
}
