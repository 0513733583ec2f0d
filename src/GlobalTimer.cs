/*
 * Measures frame timing from SystemTimer ticks. Update, called once per frame, turns the tick
 * delta since its previous call into seconds, promotes any reserved time stretch, advances the raw
 * frame counter and a fixed 60 Hz game-frame counter, and takes an FPS sample every half second
 * into a ring buffer while MeasureWideFps is on. Init runs from the constructor, so the first
 * access to Instance resets SystemTimer and reads Framework render settings to size that buffer. A
 * stretch set through SetNextFrameTimeStretch lasts one Update only, and GetStretchedDeltaTimeSec
 * applies it or returns 0 while time is stopped.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// グローバルタイマー
/// </summary>
public class GlobalTimer : Singleton<GlobalTimer>
{
    /// <summary>
    /// タイマーの適応先
    /// </summary>
    private enum APPLY
    {
        /// <summary>
        /// NOW is the slot the getters read during the current frame; RESERVE is the slot
        /// SetNextFrameTimeStretch writes for the next Update to promote.
        /// </summary>
        NOW = 0,
        RESERVE,

        /// <summary>
        /// NUM is the slot count and sizes the stretch arrays.
        /// </summary>
        NUM,
    };

    /// <summary>
    /// Tick count at the previous Update; the next delta is measured from it.
    /// </summary>
    private long _systemTime;		// 前回のTick値
    private long _tickCount;		// 1秒間のTick値
    private double _secPerTick;		// 1Tickあたりの秒数
    private double _deltaTimeDouble;	// 最終計測から_nowTimeまでの経過時間を秒で（double値）
    private float _deltaTimeFloat;		// 最終計測から_nowTimeまでの経過時間を秒で（float値）
    private uint _frameCount;			// フレームの回数
    private uint _gameFrameCount;		// 60fpsしたときにカウントアップするフレームの回数
    private bool _gameFrameUpdate;		// 60fpsしたかどうか
    private double _gameFrameTime;		// 60fps管理用時刻の記録
    /// <summary>
    /// Indexed by APPLY; a ratio of 0 with enable false means no stretch.
    /// </summary>
    private float[] _stretchRatio = new float[(int)APPLY.NUM];			// 現在適応されている時の進み方を操作するためのファクター
    private bool[] _stretchEnable = new bool[(int)APPLY.NUM];			// 現在適応されている時の進み方を操作するためのファクターが有効か否か

    /// <summary>
    /// While true, SetNextFrameTimeStretch ignores requests, but a stretch already reserved is
    /// still promoted on the next Update.
    /// </summary>
    private bool _forcedStretchDisable;	// リプレイ時は無視できない

    /// <summary>
    /// Set by TimeStop and cleared only by TimeStretchReset, which Init also calls.
    /// </summary>
    private bool _timeStopEnable;		// 現在、時が止まっている状態か　true:止められている

    /// <summary>
    /// リプレイ中に、プレイで発生したdeltaTimeを疑似的に再現するために使用する
    /// ゲーム更新に用いられる時とリンクしているタイマーの加減乗除をしていじる
    /// 更新レート以上はだせない
    /// </summary>
    private bool _frameAdvance;

    private uint _measureFpsFrame;		// 計測したFPSのフレーム数
    private float _measureFpsTime;		// 計測したFPSの計測開始時刻
    private float _measrureFps;			// 計測したFPS
    /// <summary>
    /// Ring buffer of half-second FPS samples; a 0 entry marks a slot not yet written since the
    /// last reset.
    /// </summary>
    private float[] _fpsList;			// 計測したFPSの履歴
    private int _fpsListIndex;			// 計測したFPSの履歴の書き込み位置
    private static int REFRESH_RATE = 60;		// ゲームFPS

    /// <summary>
    /// About 0.016667 s; Update starts a new game frame once at least this much time has passed
    /// since the last one.
    /// </summary>
    private static double FRAME_TIME = 1.0f / REFRESH_RATE;
    /// <summary>
    /// Sampling period, so with a _wideFpsTime of 5 the history holds 10 samples.
    /// </summary>
    private static float FPS_CYCLE = 0.5f; // FPS取得周期

    public bool MeasureWideFps { get; set; }
    /// <summary>
    /// Counted down by Time.deltaTime in every Update and floored at 0.
    /// </summary>
    public float WideFpsCoolDown { private get; set; }

    public GlobalTimer()
    {
        // Construction resets the timer, so it happens on the first access to Instance.
        Init();
    }
    ~GlobalTimer()
    {

    }

    /// <summary>
    /// 時間を取得（秒）
    /// </summary>
    /// <returns></returns>
    public float GetNowTimeSec()
    {
        return (float)GetNowTimeSecDouble();
    }

    /// <summary>
    /// デルタタイム取得
    /// </summary>
    /// <returns></returns>
    public float GetDeltaTimeSec()
    {
        return _deltaTimeFloat;
    }

    public float GetFPS()
    {
        return _measrureFps;
    }

    public float GetWideFPS()
    {
        // While the cooldown runs, the full 60 is reported regardless of the history.
        if (WideFpsCoolDown > 0)
        {
            return REFRESH_RATE;
        }
        float ave = 0.0f;
        // Averages the history, e.g. 60, 50, 40, 50 gives 50; a single unwritten slot makes it
        // report 60 until every slot has been filled.
        foreach (var fps in _fpsList)
        {
            // Update floors stored samples at 30, so only reset slots can be 0 or below.
            if (fps <= 0)
            {
                return REFRESH_RATE;
            }
            ave += fps;
        }
        return ave / _fpsList.Length;
    }

    public void SetWideFPSCoolDown()
    {
        var param = Framework.Instance.GetRenderSettingParam();
        WideFpsCoolDown = param._wideFpsCoolDownTime;
    }

    public bool IsWideFPSCoolDown()
    {
        return WideFpsCoolDown > 0;
    }

    public bool IsWideFPSLow()
    {
        var param = Framework.Instance.GetRenderSettingParam();
        // During the cooldown or before the history fills, GetWideFPS returns 60, so this is true
        // then only when the threshold is above 60.
        return GetWideFPS() < param._resolutionDownFps;
    }

    public void ResetWideFpsCounter()
    {
        // Zeroed slots make GetWideFPS report 60 until the whole buffer is refilled.
        for (int i = 0; i < _fpsList.Length; i++)
        {
            // 取りえない値でリセット
            _fpsList[i] = 0;
        }
        _fpsListIndex = 0;
    }


    /// <summary>
    /// 現在のフレーム数を戻す
    /// </summary>
    /// <returns></returns>
    public uint GetFrameCount()
    {
        return _frameCount;
    }

    /// <summary>
    /// GameFrameのフレーム数を戻す
    /// </summary>
    /// <returns></returns>
    public uint GetGameFrameCount()
    {
        return _gameFrameCount;
    }

    /// <summary>
    /// ゲームのFPSを戻す
    /// </summary>
    /// <returns></returns>
    public static float GetFramePerSec()
    {
        return REFRESH_RATE;
    }

    /// <summary>
    /// フレームレートの逆数を戻す
    /// </summary>
    /// <returns></returns>
    public static float GetFramePerSecInv()
    {
        return (float)FRAME_TIME;
    }

    /// <summary>
    /// ゲームの1分あたりのフレーム数を戻す
    /// </summary>
    /// <returns></returns>
    public static float GetFramePerMin()
    {
        // 60 frames per second × 60 gives 3600.
        return GetFramePerSec() * 60;
    }

    /// <summary>
    /// ゲームフレームのカウント更新したかどうか
    /// </summary>
    /// <returns></returns>
    public Boolean IsUpdateGameFrameCounter()
    {
        // True only on the Update that crossed a game-frame boundary, and false again on the
        // following Update unless it crosses another.
        return _gameFrameUpdate;
    }

    /// <summary>
    /// 時間を取得（秒）
    /// </summary>
    /// <returns></returns>
    public double GetNowTimeSecDouble()
    {
        long now = SystemTimer.GetCount();
        // Integer division of the two longs gives whole seconds, and the remainder below adds the
        // fraction; e.g. 10,000,000 ticks per second and a count of 25,000,000 gives 2 + 5,000,000
        // × 1e-7 = 2.5.
        double sec = now / _tickCount;	// 整数部分
        now %= _tickCount;				// 小数点以下部分を得るために、1秒以下の値を計算
        return sec + (_secPerTick * now);
    }

    /// <summary>
    /// ストレッチ値を反映したデルタタイムを取得
    /// DeltaTime.Instanceを介さない取得は禁止
    /// </summary>
    /// <returns></returns>
    public float GetStretchedDeltaTimeSec()
    {
        // 時間が止まっていたら0で
        if (_timeStopEnable) return 0.0f;
        // Uses the NOW slot promoted by the last Update; e.g. a delta of 0.016 s with ratio 0.5
        // gives 0.008 s.
        if (_stretchEnable[(int)APPLY.NOW])
        {
            // ストレッチがかけられているなら、反映したタイマーを
            return (float)(_deltaTimeDouble * _stretchRatio[(int)APPLY.NOW]);
        }
        // 設定が無いなら、純粋なデルタタイムを戻す
        return GetDeltaTimeSec();
    }

    /// <summary>
    /// 強制的に禁止していた時間ストレッチを許可する
    /// </summary>
    public void TimeStretchEnable()
    {
        _forcedStretchDisable = false;
    }

    /// <summary>
    /// 強制的に時間ストレッチを禁止する
    /// </summary>
    public void TimeStretchDisable()
    {
        // Blocks only later requests; a stretch already reserved still takes effect on the next
        // Update.
        _forcedStretchDisable = true;
    }

    /// <summary>
    /// 時間のストレッチをリセットする
    /// </summary>
    public void TimeStretchReset()
    {
        // Clears both slots and the stop flag but leaves _forcedStretchDisable as it is.
        for (int i = 0; i < (int)APPLY.NUM; i++)
        {
            _stretchRatio[i] = 0.0f;
            _stretchEnable[i] = false;
        }
        _timeStopEnable = false;
    }

    /// <summary>
    /// 次のフレームの時間経過のストレッチ
    /// （Update時に実行してください）
    /// </summary>
    /// <param name="Ratio"></param>
    public void SetNextFrameTimeStretch(float Ratio)
    {
        if (!_forcedStretchDisable)
        {
            // Ratios at or below zero become 0.0001, so a stretch can slow time but never stop it;
            // a full stop needs TimeStop.
            _stretchRatio[(int)APPLY.RESERVE] = Mathf.Max(Ratio, 0.0001f);
            _stretchEnable[(int)APPLY.RESERVE] = true;
        }
    }

    /// <summary>
    /// 時間進行ストレッチ率を取得
    /// </summary>
    /// <returns></returns>
    public float GetTimeStretchRatio()
    {
        // Returns 0 when no stretch was promoted on the last Update.
        return _stretchRatio[(int)APPLY.NOW];
    }

    /// <summary>
    /// 時間進行ストレッチ機能が有効か否か
    /// </summary>
    /// <returns></returns>
    public bool GetTimeStretchEnable()
    {
        return _stretchEnable[(int)APPLY.NOW];
    }

    /// <summary>
    /// 時の完全な停止
    /// </summary>
    public void TimeStop()
    {
        _timeStopEnable = true;
    }
    /// <summary>
    /// 時の完全な停止
    /// </summary>
    public bool IsTimeStop()
    {
        return _timeStopEnable;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // The timer is reset before its rate and count are read, so every later tick value counts
        // from this point.
        SystemTimer.Init();
        SystemTimer.ResetCount();                       // システム時刻リセット
        _tickCount = SystemTimer.GetCountsPerSecond();	// 1秒間のTick値
        _secPerTick = 1.0 / (double)SystemTimer.GetCountsPerSecond();// 1Tickあたりの秒数
        _systemTime = SystemTimer.GetCount();     // 前回のTick値
        _deltaTimeDouble = 0;						    // 最終計測からの経過時間を秒で（double値）
        _deltaTimeFloat = 0;							// 最終計測からの経過時間を秒で（float値）

        TimeStretchReset();

        _frameCount = 0;								// フレームの回数
        _gameFrameCount = 0;							// ゲームフレームの回数
        // Baseline in ticks for the first game-frame check.
        _gameFrameTime = (double)_systemTime;			// ゲームフレームの計測用
        _gameFrameUpdate = false;
        _measureFpsFrame = 0;							// 計測したFPSのフレーム数
        _measureFpsTime = GetNowTimeSec();				// 計測したFPSの計測開始時刻
        _measrureFps = 0;								// 計測したFPS

        var param = Framework.Instance.GetRenderSettingParam();
        MeasureWideFps = false;						// FPS計測有効に（初期は無効）
        // Sample count is the history duration divided by 0.5 s and truncated, e.g. 3 s gives 6
        // entries.
        _fpsList = new float[(int)(param._wideFpsTime / FPS_CYCLE)];
        ResetWideFpsCounter();						// FPSModeOffを出す初期値
        WideFpsCoolDown = 0.0f;
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <returns></returns>
    public void Update()
    {
        long now = SystemTimer.GetCount();
        long delta = now - _systemTime;						// デルタタイムをTick値で
        _deltaTimeDouble = _secPerTick * delta;				// デルタタイム取得
        _deltaTimeFloat = (float)_deltaTimeDouble;			// デルタタイム取得

        _systemTime = now;										// 最終計測時刻を更新
        // Counts down with Unity's unstretched Time.deltaTime, not with this timer's own delta.
        WideFpsCoolDown = Mathf.Max(WideFpsCoolDown - Time.deltaTime, 0.0f); // FPS切り替えを止める時間

        // The reserved stretch moves to NOW and RESERVE is cleared, so a stretch expires unless it
        // is set again before each Update.
        _stretchRatio[(int)APPLY.NOW] = _stretchRatio[(int)APPLY.RESERVE];
        _stretchEnable[(int)APPLY.NOW] = _stretchEnable[(int)APPLY.RESERVE];
        _stretchRatio[(int)APPLY.RESERVE] = 0.0f;
        _stretchEnable[(int)APPLY.RESERVE] = false;

        _frameCount = _frameCount + 1;							// フレームを進める

        // The baseline jumps to now rather than by one frame time, so an Update advances the
        // game-frame count by at most 1; at 30 fps each Update counts one game frame.
        if ((now - _gameFrameTime) * _secPerTick >= FRAME_TIME)
        {
            _gameFrameTime = now;
            _gameFrameCount++;								// ゲームフレームを進める
            _gameFrameUpdate = true;
        }
        else
        {
            _gameFrameUpdate = false;
        }

        // Counts Updates since the last sample; e.g. 31 frames over 0.52 s gives about 59.6 fps.
        _measureFpsFrame++;
        float t = GetNowTimeSec();
        if (t > (_measureFpsTime + FPS_CYCLE))
        {
            _measrureFps = _measureFpsFrame / (t - _measureFpsTime);
            _measureFpsFrame = 0;
            _measureFpsTime = t;
            if (MeasureWideFps)
            {
                // The floor of 30 stops a stall from dragging the average below half rate and
                // keeps 0 free as the unwritten marker; the index then wraps to the start.
                _fpsList[_fpsListIndex] = Mathf.Max(_measrureFps, REFRESH_RATE * 0.5f); // 取りえない値を除去するため最小値貼る
                _fpsListIndex = (_fpsListIndex + 1) % _fpsList.Length;
            }
        }
    }
}
