/*
 * Stores one map's tuning values, including speed rate, rank drop, ghost counts and timings, the
 * power-cookie threshold, per-difficulty time limits and boss attack thresholds. Small helpers
 * derive values from them: whether the map changes floor, the net train count, the boss attack
 * rate as a fraction, and a time limit in frames. The helpers only read fields, except that
 * GetBossAttackEatCookieRate may write its ref counter.
 */
using System;
using UnityEngine;

/// <summary>
/// マップ毎のゲーム設定テーブルのデータ構造定義
/// </summary>
/// <remarks>
/// データ設定ルール
///   タグ(Tag属性)のついたメンバが、設定可能パラメータとなる。
///   ゲーム中はLIMITクラス経由の読み出しとし、高速化する。
/// </remarks>
[System.Serializable]
public class GameTuningParamMap
{
    /// <summary>マップID</summary>
    [Tag(Comment = "マップID")]
    public int mapId;

    /// <summary>パックマンの速度係数</summary>
    [Tag(Comment = "パックマン上昇値")]
    public float speedRankRate;

    /// <summary>ランク下がる</summary>
    [Tag(Comment = "ランク下降値")]
    public int rankTransDown;

    /// <summary>トレインゴーストの数</summary>
    [Tag(Comment = "トレイン本数")]
    public int trainNum;

    /// <summary>はぐれゴーストの数</summary>
    [Tag(Comment = "はぐれゴーストの数")]
    public int strayGhostNum;

    /// <summary>アイテムゴーストの種類</summary>
    [Tag(Comment = "アイテムゴーストの種類(0:なし,1:フルーツのみ,2:パワークッキーのみ,3:両方)")]
    public int itemGhostType;

    [Tag(Comment = "アイテムゴースト設定ID")]
    public int itemGhostId;

    /// <summary>ゴーストの怒り時間(フレーム)</summary>
    [Tag(Comment = "怒り時間(フレーム)")]
    public int angryGhostTime;

    /// <summary>ゴーストの初回攻撃時間(フレーム)</summary>
    [Tag(Comment = "ゴーストの初回攻撃モード時間(フレーム)")]
    public int ghostFirstAttackTime;

    [Tag(Comment = "ゴーストの攻撃モード時間")]
    public int ghostAttackTime;

    /// <summary>ゴーストのパトロール時間</summary>
    [Tag(Comment = "ゴーストのパトロール時間")]
    public int ghostTerritoryTime;

    /// <summary>パワークッキーが出現するためのクッキー消費量</summary>
    [Tag(Comment = "パワークッキーが出現するためのクッキー消費量(0-100%)")]
    public float eatEsaRateForPowerCookieToAppear;

    /// <summary>難易度☆の時のマップ毎の残り時間(秒)</summary>
    [Tag(Comment = "難易度☆の時のマップ毎の残り時間(秒)")]
    public float bossRemainTime;

    /// <summary>追加パラメータ</summary>
    [Tag(Comment = "難易度☆☆の時のマップ毎の残り時間(秒)")]
    public float mapRemainTime2;

    /// <summary>追加パラメータ</summary>
    [Tag(Comment = "難易度☆☆☆の時のマップ毎の残り時間(秒)")]
    public float mapRemainTime3;

    /// <summary>ボス戦用初回攻撃時間(秒)</summary>
    [Tag(Comment = "ボス戦用初回攻撃時間(秒)")]
    public float boss1stAttackTime;

    /// <summary>ボス戦用2回目攻撃時間(秒)</summary>
    [Tag(Comment = "ボス戦用2回目攻撃時間(秒)")]
    public float boss2ndAttackTime;
    #region パブリック関数

    /// <summary>
    /// Returns true whenever the threshold is at most 100, the top of its 0-100% range. Any larger
    /// value, for example 101, returns false.
    /// </summary>
    public bool IsMapChangeToOtherFloor()
    {
        return eatEsaRateForPowerCookieToAppear <= 100.0f;
    }

    /// <summary>
    /// ゴースト追加数を取得
    /// </summary>
    /// <returns>トレインゴースト総数 - はぐれゴースト数</returns>
    public int GetTrainNum()
    {
        // The result is clamped at 0. For example, with trainNum 3 and strayGhostNum 5, the
        // difference of -2 returns 0.
        return Mathf.Max(0, trainNum - strayGhostNum);
    }

    /// <summary>
    /// ボス戦のクッキーを食べたら攻撃の割合を取得
    /// </summary>
    /// <param name="count">1つ目か2つ目のボスの攻撃か判断するカウンター（返り値）</param>
    /// <returns>クッキーを食べた数に対する割合</returns>
    public float GetBossAttackEatCookieRate(ref int count)
    {
        // When the second threshold is not above the first, only the second is used and count is
        // forced to 1; for example, first 40 and second 30 returns 0.3. The multiplication by 0.01
        // turns a percentage into a fraction.
        if (boss2ndAttackTime <= boss1stAttackTime)
        {
            count = 1;
            return boss2ndAttackTime * 0.01f;
        }

        // Count 0 picks the first threshold and any positive count picks the second. For example,
        // with first 20 and second 50, count 0 gives 0.2 and count 1 gives 0.5.
        return (count > 0 ? boss2ndAttackTime : boss1stAttackTime) * 0.01f;
    }

    /// <summary>
    /// 引数の難易度に応じたマップの残り時間を取得
    /// </summary>
    public int GetMapRemainTimeByDifficulty(int difficulty)
    {
        float sec = bossRemainTime;

        // Difficulty 1 picks the two-star time and difficulty 2 the three-star time. Difficulty 0
        // and every other value, including negatives, keep bossRemainTime.
        switch (difficulty)
        {
            case 1:
                sec = mapRemainTime2;
                break;

            case 2:
                sec = mapRemainTime3;
                break;

            default:
                break;
        }

        // Multiplies the seconds by GlobalTimer.GetFramePerSec() and truncates toward zero with
        // the cast. For example, 90.5 seconds at 60 gives 5430 frames.
        return (int)(sec * GlobalTimer.GetFramePerSec());
    }

    #endregion
}
