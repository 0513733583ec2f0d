/*
 * Decides from the remaining time whether a countdown display should blink and whether it is in
 * its bright or dark phase. Init builds a descending list of thresholds that starts at the blink
 * start time, with gaps that shrink from startStep by decStep down to minStep, so the flashes
 * speed up as time runs out. IsBlinking checks the remaining time against the blink window and the
 * list, and IsBlinkBright alternates bright and dark across successive threshold intervals.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 点滅するためのタイマー
/// 基本、残り時間でタイマーを初期化する
/// </summary>
public class BlinkTimer
{
    private int _blinkStartTime;
    private List<int> _BlinkTime = new List<int>();

    #region コンストラクタ
    /// <summary>
    /// デフォルト設定
    /// </summary>
    public BlinkTimer()
    {
        // Defaults: blinking starts at 180, the first gap is 30, and each later gap shrinks by 4
        // but never below 8.
        Init(180, 30, 4, 8);
    }
    
    /// <summary>
    /// 引数でコンストラクタ
    /// </summary>
    public BlinkTimer(int startTime, int startStep, int decStep, int minStep)
    {
        Init(startTime, startStep, decStep, minStep);
    }
    #endregion

    public int GetBlinkStartTime() { return _blinkStartTime; }

    #region 初期化
    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(int startTime, int startStep, int decStep, int minStep)
    {
        _blinkStartTime = startTime;
        _BlinkTime.Clear();
        _BlinkTime.Add(_blinkStartTime);

        int step = startStep;
        int currentTime = _blinkStartTime;
        // With the defaults the list is 180, 150, 124, 102, 84, 70, 60, 52, 44, 36, 28, 20, 12, 4,
        // -4; the loop adds one value below 0 before it stops, so the last entry is always
        // negative.
        do
        {
            currentTime -= step;
            _BlinkTime.Add(currentTime);
            step = Mathf.Max(step - decStep, minStep);
        } while (currentTime >= 0);
    }
    #endregion

    #region 残り時間が指定の範囲内（点滅範囲内）にあるかを判定する
    /// <summary>
    /// 残り時間が指定の範囲内（点滅範囲内）にあるかを判定する
    /// </summary>
    /// <param name="currentTime"></param>
    /// <returns></returns>
    public bool IsBlinking(int currentTime)
    {
        if (currentTime < 0 || _blinkStartTime < currentTime)
        {
            return false;
        }

        foreach (int t in _BlinkTime)
        {
            if (currentTime > t) { return true; }
        }
        return false;
    }
    #endregion

    #region 点滅タイミング判定
    /// <summary>
    /// 点滅タイミング判定
    /// </summary>
    /// <param name="currentTime">現在時間</param>
    /// <returns>
    /// ImageがEnableのとき、点滅タイミングであった場合はEnableにする
    /// ImageがDisableのとき、点滅タイミングでない場合はEnableにする
    /// </returns>
    public bool IsBlinkBright(int currentTime)
    {
        if (currentTime < 0 || _blinkStartTime < currentTime)
        {
            return false;
        }

        int num = 1;
        foreach (int t in _BlinkTime)
        {
            // The first entry equals the start time and never passes, so the interval just below
            // it, (150, 180] with the defaults, gives num 2 and is dark; (124, 150] gives 3 and is
            // bright, and the phases alternate from there.
            if (currentTime > t) { return num % 2 != 0; }
            num++;
        }
        return false;
    }
    #endregion
}
