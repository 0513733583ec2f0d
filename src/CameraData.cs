/*
 * Defines one row of a camera table. For normal play it holds a target type, position, easing
 * curve and frame count for the camera position, the look-at point and the field of view, plus the
 * chained-eating move: approach, move to an absolute or relative position, or rotate. The landing
 * section has no target fields of its own, only curves and frame counts. Fields carrying the Tag
 * attribute are the ones a data table may set. Clone returns a shallow copy, so the copy and the
 * original share every AnimationCurve instance.
 */
using System;
using UnityEngine;

/// <summary>
/// カメラデータテーブルのデータ構造定義
/// </summary>
/// <remarks>
/// データ設定ルール
///   タグ(Tag属性)のついたメンバが、設定可能パラメータとなる。
/// </remarks>
[System.Serializable]
public class CameraData : ICloneable
{
    /// <summary>カメラ移動先目標地点タイプ</summary>
    public enum CameraPosType
    {
        /// <summary>
        /// The explicit 0 anchors the implicit numbering, so the members below become 1, 2 and 3.
        /// Unity stores enum fields by their integer value, so inserting or reordering members
        /// changes what existing table data selects.
        /// </summary>
        POSITION         = 0,   ///< 目標地点
        PACMAN_RELATIVE     ,   ///< パックマンからの相対位置
        PACMAN_RELATIVE2    ,   ///< パックマンからの相対位置（カメラ制御直通の特殊処理Ver）
        /// <summary>
        /// Value 3 is the last member, so appending new members after it keeps stored values
        /// stable.
        /// </summary>
        LOOKAT_RELATIVE     ,   ///< 注視点からの相対位置（注視点固定処理では使えない）
    }

    /// <summary>注視点タイプ</summary>
    public enum LookAtType
    {
        /// <summary>
        /// Numbered from 0 through 7 in declaration order; the reordering caution on CameraPosType
        /// applies here too.
        /// </summary>
        POSITION        = 0,    ///< 目標地点
        PACMAN              ,   ///< パックマン
        AVERAGE_POS         ,   ///< パックマンとゴースト全員の平均位置
        AVERAGE_GHOSTS_POS  ,   ///< ゴースト全員の平均位置
        /// <summary>
        /// Value 4.
        /// </summary>
        INIT_TARGET_POS     ,   ///< 初回に狙った状態での注視点目標地点への位置
        GHOST_LEADER        ,   ///< 最初に見つかったゴーストリーダーの位置
        BOSS                ,   ///< ターゲットになっているボス位置
        /// <summary>
        /// Value 7, the highest member.
        /// </summary>
        PAC_AND_BOSS        ,   ///< パックマンとボスの平均位置
    }

    /// <summary>連続食い中のカメラ移動タイプ</summary>
    public enum CameraMoveType
    {
        /// <summary>なし</summary>
        NONE                = 0,
        /// <summary>連続食い中ギリギリに寄る</summary>
        MOVE_IN_CLOSER          ,
        /// <summary>連続食い中絶対座標に移動する</summary>
        MOVE_TO_POSITION        ,
        /// <summary>連続食い中相対座標に移動する</summary>
        MOVE_TO_RELATIVE_POS    ,
        /// <summary>連続食い中回転する</summary>
        ROTATE                  ,
        /// <summary>回転しながらギリギリに寄る</summary>
        ROTATE_AND_CLOSER       ,
    }

    /// <summary>コメント</summary>
    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;

    /// <summary>カメラID（基本的に先頭からの通し番号）</summary>
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;

    /// <summary>移動中はカメラ位置を変えない</summary>
    [Tag(tagName = "Default", Comment = "飛び上がり中はカメラは移動しない")]
    public bool _camNotMoveInJump;

    #region 通常時
    #region カメラ位置

    /// <summary>カメラ移動先目標地点タイプ</summary>
    [Tag(tagName = "Default", Comment = "カメラ移動先目標地点タイプ")]
    public CameraPosType _camPosType;

    /// <summary>カメラ移動先目標地点（パックマンの相対座標計算のため、パックマンXorZが0であること）</summary>
    [Tag(tagName = "Default", Comment = "カメラ移動先目標地点")]
    public Vector3 _camPos;

    /// <summary>カメラ移動曲線</summary>
    [Tag(tagName = "Default", Comment = "カメラ移動曲線")]
    public AnimationCurve _camPosCurve;

    /// <summary>カメラ移動に要するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "カメラ移動に要するフレーム数")]
    public float _camTransTime;
    #endregion

    #region 注視点

    /// <summary>注視点タイプ</summary>
    [Tag(tagName = "Default", Comment = "注視点タイプ")]
    public LookAtType _camLookAtType;

    /// <summary>注視点移動先目標地点</summary>
    [Tag(tagName = "Default", Comment = "注視点移動先目標地点")]
    public Vector3 _camLookAtPos;

    /// <summary>注視点移動曲線</summary>
    [Tag(tagName = "Default", Comment = "注視点移動曲線")]
    public AnimationCurve _camLookAtPosCurve;

    /// <summary>注視点移動に要するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "注視点移動に要するフレーム数")]
    public float _camLookAtPosTransTime;
    #endregion

    #region カメラ画角

    /// <summary>カメラ画角</summary>
    [Tag(tagName = "Default", Comment = "カメラ画角")]
    public float _camViewPers;

    /// <summary>カメラ画角変更曲線</summary>
    [Tag(tagName = "Default", Comment = "カメラ画角変更曲線")]
    public AnimationCurve _camViewPersCurve;

    /// <summary>カメラ画角変更に要するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "カメラ画角変更に要するフレーム数")]
    public float _camViewPersTime;
    #endregion

    #region 近づく、移動する、回転する

    /// <summary>カメラ移動タイプ</summary>
    [Tag(tagName = "Default", Comment = "連続食い中のカメラ移動タイプ")]
    public CameraMoveType _camMoveType;

    /// <summary>注視点に近づく割合（０：定位置維持～１：注視点で移動終了）</summary>
    [Tag(tagName = "Default", Comment = "連続食い中に注視点に近づく割合")]
    public float _camApproachDist;

    /// <summary> 注視点に近づく移動曲線 </summary>
    [Tag(tagName = "Default", Comment = "連続食い中に近づく移動曲線")]
    public AnimationCurve _camApproachCurve;

    /// <summary>注視点に近づく移動に要するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "連続食い中に近づくフレーム数")]
    public float _camApproachTime;

    /// <summary>絶対座標に移動する目標座標</summary>
    [Tag(tagName = "Default", Comment = "連続食い中に移動する絶対座標")]
    public Vector3 _camMoveToPos;

    /// <summary>絶対座標に移動する移動曲線</summary>
    [Tag(tagName = "Default", Comment = "絶対座標に移動する移動曲線")]
    public AnimationCurve _camMoveToPosCurve;

    /// <summary>絶対座標に移動するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "絶対座標に移動するフレーム数")]
    public float _camMoveToPosTime;

    /// <summary>相対座標に移動する相対ベクトル</summary>
    [Tag(tagName = "Default", Comment = "連続食い中に移動する視線相対ベクトル")]
    public Vector3 _camMoveToRelPos;

    /// <summary>相対座標に移動する移動曲線</summary>
    [Tag(tagName = "Default", Comment = "相対座標に移動する移動曲線")]
    public AnimationCurve _camMoveToRelPosCurve;

    /// <summary>相対座標に移動するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "相対座標に移動するフレーム数")]
    public float _camMoveToRelPosTime;

    /// <summary>回転する角度</summary>
    [Tag(tagName = "Default", Comment = "連続食い中に回転する角度")]
    public Vector3 _camRotateEuler;

    /// <summary>回転する曲線</summary>
    [Tag(tagName = "Default", Comment = "回転する曲線")]
    public AnimationCurve _camRotateCurve;

    /// <summary>回転するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "回転するフレーム数")]
    public float _camRotateTime;
    #endregion
    #endregion

    #region 着地時
    #region カメラ位置

    /// <summary>カメラ移動曲線</summary>
    [Tag(tagName = "Default", Comment = "カメラ移動曲線（着地時）")]
    public AnimationCurve _camLandingPosCurve;

    /// <summary>カメラ移動に要するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "カメラ移動に要するフレーム数（着地時）")]
    public float _camLandingTransTime;
    #endregion

    #region 注視点

    /// <summary>注視点移動曲線</summary>
    [Tag(tagName = "Default", Comment = "注視点移動曲線（着地時）")]
    public AnimationCurve _camLandingLookAtPosCurve;

    /// <summary>注視点移動に要するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "注視点移動に要するフレーム数（着地時）")]
    public float _camLandingLookAtPosTransTime;
    #endregion

    #region カメラ画角

    /// <summary>カメラ画角変更曲線</summary>
    [Tag(tagName = "Default", Comment = "カメラ画角変更曲線（着地時）")]
    public AnimationCurve _camLandingViewPersCurve;

    /// <summary>カメラ画角変更に要するフレーム数</summary>
    [Tag(tagName = "Default", Comment = "カメラ画角変更に要するフレーム数（着地時）")]
    public float _camLandingViewPersTime;
    #endregion
    #endregion

    /// <summary>コンストラクタ</summary>
    public CameraData()
    {
    }

    /// <summary>
    /// オブジェクトの複製
    /// </summary>
    /// <returns>複製オブジェクト</returns>
    public object Clone()
    {
        // MemberwiseClone duplicates the int, float, bool, enum and Vector3 fields, but copies
        // only the reference for the string and AnimationCurve fields. Editing a curve's keys
        // through the clone therefore also changes the original's curve, so callers that need
        // independent curves must copy them separately.
        return MemberwiseClone();
    }
}
