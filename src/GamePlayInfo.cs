/*
 * Holds the state of one course run: the tuning rows that Init looks up from the course id, the
 * counters for _zanki, bombs, fruit and eaten ghosts, the score manager and a set of frame timers.
 * Init must run before the speed, timer and HUD code, because nearly all of that code reads the
 * tuning objects Init loads. After that, Update and UpdateGameTimer advance the timers by one tick
 * per call, and the Notify methods move PlayState through start, map change, boss and clear
 * phases. Every speed getter multiplies tuning constants by a rate that comes from the speed map
 * index and the AutoSlow state, and it recomputes that rate on each call. UpdateUI copies these
 * values into the framework's DisplayGame.Controll. The force-kill and achievement checks read the
 * same counters and timers.
 */
using UnityEngine;
using PCE2;
using System;
using System.Collections.Generic;
using MisaRel;

public class GamePlayInfo
{
    /// <summary>
    /// Phase held in _state and exposed through PlayState. Init sets Setting, NotifyStart sets
    /// Playing, the two boss notices set BossAppear and BossExit, and NotifyClear sets GameEnd.
    /// Once the phase is GameEnd, UpdateUI stops rewriting the record fields.
    /// </summary>
    public enum State
    {
        None,
        Setting,
        Playing,
        BossAppear,
        BossExit,
        GameEnd,
    }

    /// <summary>
    /// Tells CheckAchievement at which point it is called. Every case it handles counts as achieved
    /// only in the GameEnd phase. CheckResultAchievement also sends game progress in both the
    /// GameEnd and ResultEnd phases.
    /// </summary>
    public enum CheckPhase
    {
        None,
        Immediate,  //即時
        GameEnd,    //ゲーム終了時
        ResultEnd,  //リザルト終了時
    }

    /// <summary>
    /// Set by SetParentFramework. GameFw casts it to GameFramework, and the HUD, timer and
    /// force-kill code reach the framework through that cast.
    /// </summary>
    private GameFrameworkBase               _parentFramework;
    /** チューニングパラメータ */
    private GameTuningParam                 _tuParam;
    /** コーステューニングパラメータ */
    private GameTuningParamCource           _tuCource;
    /** コースマップチューニングパラメータ */
    private GameTuningParamCourceMap        _tuCMap;
    /** ゴーストチューニングパラメータ */
    private GameTuningParamGhost            _tuGhost;
    /** ゲームルールチューニングパラメータ */
    private GameTuningParamGameRule         _tuRule;

    /** マップのインデックス */
    private int                             _mapIndex;
    /** マップの累積インデックス */
    private int                             _accumMapIndex;
    /** 残機数 */
    private int                             _zanki;
    /** ボムストック数 */
    public int                              _bombStock;
    /** フルーツ獲得数 */
    private int                             _fruitNum;
    /** アイテムゴースト撃破数 */
    private int                             _eatGhostNum;
    /** リードアイテムゴースト撃破数 */
    private int                             _eatGhostLeaderNum;
    /** スペシャルパワー取得済みクッキー率 */
    private float                           _specialPowerCookieRate;    // 0f ~ 1f

    /** コース情報 */
    private int                             _courceId;

    /** スコア管理 */
    private GamePlayScore                   _scoreMng = new GamePlayScore();

    /** ゲーム進行時間計測タイマー */
    private CountTimer                      _timer = new CountTimer();
    /// <summary>
    /// Counts up only when UpdateGameTimer's rule checks allow it, so it pauses during map moves or
    /// the 3D serial eat if the rule asks for that. The time records shown on the HUD are read from
    /// this timer.
    /// </summary>
    private CountTimer                      _progressTimer = new CountTimer(false);
    /// <summary>
    /// Counts up on every UpdateGameTimer call, whatever the pause rules say. TryAutoSlow measures
    /// its intervals against this timer.
    /// </summary>
    private CountTimer                      _progressTimerReal = new CountTimer(false);

    /** アイテムゴーストモードタイマー */
    private CountTimer                      _powerUpTimer = new CountTimer();
    /** アイテムゴーストモードの点滅処理 */
    private BlinkTimer                      _powerUpBlinkTimer = new BlinkTimer();
    /** おばけ追跡タイマー */
    private CountTimer                      _chaseTimer = new CountTimer(false);
    /** おばけ想定状態固定タイマー */
    private CountTimer                      _forceTerritoryTimer = new CountTimer();

    /** パックマンの状態 */
    private State                           _state;

    /** スピードアップ・ダウン制御 */
    private AutoSlow                        _autoSlow = new AutoSlow();
    /** スピードダウンチェック範囲 */
    private List<Rect>                      _autoSlowAreaList = new List<Rect>(4);

    /** 直近の入力方向 */
    private Direction.DIR                   _lastInputDir = Direction.DIR.NOTHING;
    /** 直近のパックマンの位置(ブロック) */
    private Vector2                         _lastPacmanBlockPos = Vector2.zero;
    /** 最終オートスロー発生時刻 */
    private int                             _lastAutoSlowTime;

    /** 無入力経過時間 */
    private CountTimer                      _noInputTimer = new CountTimer(false);
    /** ブロック移動していない経過時間 */
    private CountTimer                      _noMoveTimer = new CountTimer(false);

    /// <summary>
    /// Map index used only to pick the speed tuning row. SetMapIndexForSpeed keeps it within 0 to
    /// GetMapIndexForSpeedMax().
    /// </summary>
    private int                             _mapIndexForSpeed;
    /** 難化率：内部定数 */
    private float                           _speedRateBase;
    /** 難化率 */
    private float                           _speedRate;
    /// <summary>
    /// Ghost counterpart of _speedRate, set by UpdateSpeedRate. It differs from _speedRate only
    /// while AutoSlow is active, and only GetGhostSpeed reads it, through
    /// GetGhostBaseRankRate(true).
    /// </summary>
    private float                           _speedRateGhost;
    /** 強制クリア状態 */
    private bool                            _isForceKill;
    /** 強制クリア回数 */
    private int                             _forceKillCnt;

    /** 実績解除判定結果フラグ */
    private Dictionary< BaseAchievement.EventID, bool >
                                            _achievementRsltCheck = new Dictionary<BaseAchievement.EventID, bool>(32);

    /** 小道具モデル描画数・マップ */
    private int                             _viewMinionModelMapMax = 60;
    /** 小道具モデル描画数・列車 */
    private int                             _viewMinionModelTrainMax = 30;
    /// <summary>
    /// Init resets this and _animDurationSleep to 3 on every run, whatever was set through the
    /// properties before.
    /// </summary>
    private int                             _animDurationMinion = 3;
    private int                             _animDurationSleep = 3;


    /**
     *  コンストラクタ
     */
    public GamePlayInfo()
    {
    }


    /**
     *  デストラクタ
     */
    ~GamePlayInfo()
    {
    }


    /**
     *  親フレームワークのポインタを設定
     */
    public virtual void SetParentFramework(GameFrameworkBase framework)
    {
        _parentFramework = framework;
    }


    /// <summary>
    /// 親フレームワークのポインタを取得
    /// </summary>
    public GameFrameworkBase    GetParentFramework() { return _parentFramework; }


    /// <summary>
    /// A negative mapIndex means the current _mapIndex. The index wraps by the course map count, so
    /// with 5 maps index 7 reads map 2. Without course map data a new default GameTuningParamMap is
    /// returned instead of null.
    /// </summary>
    public GameTuningParamMap GetTuningParamMap(int mapIndex = -1)
    {
        if (mapIndex < 0)
        {
            mapIndex = _mapIndex;
        }
        if (_tuCMap != null)
        {
            return _tuCMap.GetTuningParamMap(mapIndex % _tuCMap.GetMapNum());
        }
        else
        {
            return new GameTuningParamMap();
        }
    }


    /// <summary>
    /// Returns the course row cached by Init, or null before Init or when the lookup failed.
    /// </summary>
    public GameTuningParamCource GetTuningParamCource()
    {
        return _tuCource;
    }

    /// <summary>
    /// Stays -1 unless the loaded course is an ADVENTURE mode course with the TIME rule; only then
    /// is the adventure difficulty read from the global Property settings. ResetZanki and
    /// ResetBombStock pass this value straight to the course tables.
    /// </summary>
    public int GetSelectedDifficulty()
    {
        int difficulty = -1;

        if (_tuCource != null &&
            _tuCource.GetGameMode() == Property.GameSettingParam.GameMode.ADVENTURE &&
            _tuCource.GetGameRule() == Property.GameSettingParam.GameRule.TIME)
        {
            difficulty = Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty();
        }

        return difficulty;
    }

    /// <summary>
    /// Looks up any course by id through _tuParam, independent of the course Init loaded.
    /// </summary>
    public GameTuningParamCource GetTuningParamCource( int courceId )
    {
        return _tuParam.GetTuningParamCource( courceId );
    }


    public GameTuningParamGhost GetTuningParamGhost()
    {
        return _tuGhost;
    }

    public GameTuningParamGameRule GetTuningParamGameRule()
    {
        return _tuRule;
    }


    /**
     *  アイテムゴースト：チューニングパラメータの取得
     */
    public GameTuningParamItemGhost GetTuningParamItemGhost(int mapIndex = -1)
    {
        // The item ghost row is chosen through the map row's itemGhostId, so it can change from
        // map to map. A default object is returned when _tuParam or the map row is missing.
        if (_tuParam != null)
        {
            GameTuningParamMap param = GetTuningParamMap(mapIndex);
            if (param != null)
            {
                return _tuParam.GetTuningParamItemGhost(param.itemGhostId);
            }
        }

        return new GameTuningParamItemGhost();
    }


    /**
     *  スペシャルパワー：チューニングパラメータの取得
     */
    public GameTuningParamItemGhost GetTuningParamSpItemGhost()
    {
        if (_tuParam != null && _tuCource != null)
        {
            // Uses the course's spItemGhostId instead of the map row, so the result stays the same
            // across maps.
            return _tuParam.GetTuningParamItemGhost(_tuCource.spItemGhostId);
        }

        return new GameTuningParamItemGhost();
    }


    /**
     *  ゲーム進行時計タイマーを取得
     */
    public CountTimer GetTimer()
    {
        return _timer;
    }

    /**
     *  パワーアップタイマーを取得
     */
    public CountTimer GetPowerupTimer()
    {
        return _powerUpTimer;
    }

    /// <summary>
    /// Blink state only applies while power-up is active. Both blink queries pass the power-up
    /// timer's current value to _powerUpBlinkTimer and return false outside power-up.
    /// </summary>
    public bool IsPowerupBlinkBright()
    {
        if (IsPowerup())
        {
            return _powerUpBlinkTimer.IsBlinkBright(_powerUpTimer.GetTime());
        }
        return false;
    }

    public bool IsPowerupBlinking()
    {
        if (IsPowerup())
        {
            return _powerUpBlinkTimer.IsBlinking(_powerUpTimer.GetTime());
        }
        return false;
    }


    /**
     *  進行度計測タイマーを取得
     */
    public CountTimer GetProgressTimer( bool realTimer = false )
    {
        // realTimer picks the timer that never pauses; the default is the timer that pauses under
        // the game rule.
        return realTimer? _progressTimerReal : _progressTimer;
    }

    /**
     *  現在の進行度計測時間を取得 (in Frame)
     */
    public int GetProgressTime( bool realTimer = false )
    {
        int time = realTimer? _progressTimerReal.GetTime() : _progressTimer.GetTime();
        return time;
    }

    /**
     *  進行度計測タイマー初期化
     */
    public void InitProgressTimer( bool start = true )
    {
        // Reinitialises both progress timers together so the pausing and real clocks start from
        // the same point.
        _progressTimer.InitCountUp( start );
        _progressTimerReal.InitCountUp( start );
    }

    /**
     *  全タイマーを開始
     */
    public void StartTimer()
    {
        // Starts the game clock and both progress timers. The power-up, chase and force-kill idle
        // timers are left as they are.
        _timer.Start();
        _progressTimer.Start();
        _progressTimerReal.Start();
    }


    public Rect GetAutoSlowRect(Direction.DIR dir)
    {
        // The clamp keeps the index within the four rects Init builds from the auto-slow
        // distances, so a direction value outside 0 to 3 falls onto the nearest end entry.
        return _autoSlowAreaList[Mathf.Clamp((int)dir, 0, 3)];
    }


    /// <summary>
    /// ボスのリザルトを取得
    /// </summary>
    public int GetBossResult()
    {
        // Only BOSS rule courses produce a result. QuestController computes it from the current
        // _zanki; any other rule gives 0.
        if (_tuCource != null && _tuCource.GetGameRule() == Property.GameSettingParam.GameRule.BOSS)
        {
            int result = Singleton<QuestController>.Instance.GetResult(Zanki);
            return result;
        }
        return 0;
    }

    /// <summary>
    /// 取得星率の取得
    /// </summary>
    public float GetBossResultRate()
    {
        float rate = 0.0f;
        if (_tuCource != null && _tuCource.GetGameRule() == Property.GameSettingParam.GameRule.BOSS)
        {
            // Divides the stars earned by the course's maximum star count, so 2 of 3 gives about
            // 0.67. Non-boss courses stay at 0.
            rate = (float)GetBossResult() / (float)Singleton<QuestController>.Instance.GetRewardStarMaxNum(CourceId);
        }

        return rate;
    }

    /// <summary>
    /// 取得星が最大数以上かを取得
    /// </summary>
    public bool IsBossResultPerfect()
    {
        // Perfect means the rate reached 1, so a result above the maximum also counts as perfect.
        bool isPerfect = (GetBossResultRate() >= 1.0f);
        
        return isPerfect;
    }

    /**
     *  コンボ数よりリザルトドットの出現列Indexを取得
     */
    public int GetSerialEatClimaxLevel()
    {
        // Starts from 4 columns and replaces that with the current map's train count when a map
        // row is found.
        int maxIndex = 4;   // 全4列
        if (GetTuningParamMap() != null)
        {
            maxIndex = GetTuningParamMap().GetTrainNum();
        }
        // The fewer trains a map has, the later the starting column. For example, 2 trains gives 4
        // - 2 = 2, and a TrainCombo of 1 raises that to 3. With 4 trains and no combo the result
        // is 0, which the clamp lifts to 1.
        int mapIndex = 4 - Mathf.Clamp(maxIndex, 1, 4);
        int climaxIndex = Mathf.Clamp(mapIndex + ScoreMng.TrainCombo, 1, 4);

        // When at most one eatable train is left, the last column (4) is used regardless of the
        // combo.
        if (GameFw.GetEatableTrainNum() <= 1)
        {
            climaxIndex = 4;    // 列車が1本以下なら一番最後に出す
        }

        return climaxIndex;
    }

    /**
     *  ボス戦終了時の演出に表示する列車数を取得
     */
    public int GetBossMinionTrainNum()
    {
        int bossMinionNum = 1;
        AnimationSettingParam settingParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
        // Falls back to one train when the framework has no AnimationSettingParam. The implicit
        // bool test on a Unity object is false for null.
        if (settingParam)
        {
            bossMinionNum = settingParam._BossExitBossMinionTrainNum;
        }
        return bossMinionNum;
    }

    /**
     *  列車内の小道具モデル描画数を取得
     */
    public int GetTrainMinionModelViewMax()
    {
        // The map-wide model budget is split across the merged trains and capped per train. With
        // 60 and 3 merged trains, each train gets 20. With 1 merged train the cap of 30 applies.
        // Mathf.Max keeps a count of 0 from dividing by zero.
        int max = Mathf.Min(ViewMapMinionModelMax / Mathf.Max(GameFw.GetMergeTrainNum(IsPowerup()), 1), ViewTrainMinionModelMax);

        return max;
    }


    /**
     *  最大値インデックスの取得
     */
    private int GetMapIndexForSpeedMax()
    {
        // The top speed index is tuning's _rankMax1, clamped to the last course map when map data
        // exists. For example, 9 with 5 maps gives 4.
        int max = _tuParam._rankMax1;
        if (_tuCMap != null)
        {
            max = Mathf.Clamp(max, 0, _tuCMap.GetMapNum() - 1);
        }

        return max;
    }

    /**
     *  インデックスを設定
     */
    public void SetMapIndexForSpeed( int index )
    {
        // Clamps the index, then reloads the base rate from that map row. UpdateSpeedRate runs
        // afterwards so _speedRate and _speedRateGhost pick up the new base at once.
        _mapIndexForSpeed = Mathf.Clamp( index, 0, GetMapIndexForSpeedMax() );

        var param = GetTuningParamMap( _mapIndexForSpeed );

        if ( param != null )
        {
            _speedRateBase = param.speedRankRate;
        }

        UpdateSpeedRate();
    }

    /**
     *  ダウンシフト
     */
    public void DownMapIndexForSpeed()
    {
        var param = GetTuningParamMap( _mapIndexForSpeed );

        if ( param != null )
        {
            // Adds that row's rankTransDown to the index. SetMapIndexForSpeed clamps the result,
            // so a step past either end stops at 0 or at the maximum.
            SetMapIndexForSpeed( _mapIndexForSpeed + param.rankTransDown );
        }
    }

    /**
     *  スピード率の更新
     */
    public void UpdateSpeedRate()
    {
        // While AutoSlow reports SPEED_NOCHANGE, both rates equal the map base rate. In any other
        // status, the character rate and the ghost rate come from two separate AutoSlow fields and
        // the base rate is not used.
        _speedRate = (_autoSlow.GetStatus() == AutoSlow.SlowSpeedStatus.SPEED_NOCHANGE)
            ? _speedRateBase : _autoSlow._sSlowSpeedRate;
        _speedRateGhost = (_autoSlow.GetStatus() == AutoSlow.SlowSpeedStatus.SPEED_NOCHANGE)
            ? _speedRateBase : _autoSlow._sNormalGhostSlowSpeedRate;
    }

    /// <summary>
    /// パックマンのベーススピードまで取得
    /// </summary>
    public float GetPacmanBaseSpeed()
    {
        // Speed before any rank scaling: the tuning _pacmanSpeed times the global _speedBaseRate.
        float spd = _tuParam._pacmanSpeed * _tuParam._speedBaseRate;
        return spd;
    }

    /**
     *  パックマンの移動速度を取得
     */
    public float GetPacmanSpeed()
    {
        UpdateSpeedRate();

        // Example: base speed 1.0, _speedRate 1.2 and a power-up rate of 1.5 give 1.8. Outside
        // power-up the last factor is 1.
        float spd = GetPacmanBaseSpeed() * _speedRate
            * (IsPowerup()? _tuParam._powerupSpeedRate : 1.0f);

        return spd;
    }
    public float GetPacmanSpeedNotSlow()
    {
        UpdateSpeedRate();

        // Same product but with _speedRateBase, so an active auto slow does not lower the result.
        float spd = GetPacmanBaseSpeed() * _speedRateBase
            * (IsPowerup()? _tuParam._powerupSpeedRate : 1.0f);

        return spd;
    }

    public float GetPacmanBaseRankRate(bool noSlow = false)
    {
        UpdateSpeedRate();

        // The rate without the character's own speed constant. GetPacmanEatSpeed scales
        // _pacmanEatSpeed by it. noSlow switches to the base rate in the same way as
        // GetPacmanSpeedNotSlow.
        float spd = _tuParam._speedBaseRate * (noSlow ? _speedRateBase : _speedRate)
            * (IsPowerup()? _tuParam._powerupSpeedRate : 1.0f);

        return spd;
    }
    public float GetPacmanEatSpeed()
    {
        float spd = _tuParam._pacmanEatSpeed * GetPacmanBaseRankRate();

        return spd;
    }


    public float GetGhostBaseRankRate(bool speedRateGhost = false)
    {
        UpdateSpeedRate();

        // Adds the tuning factor _speedRankRateGhost. The flag chooses the ghost-specific slow
        // rate instead of the character's _speedRate, and the two differ only while auto slow is
        // active.
        float spd = _tuParam._speedBaseRate * _tuParam._speedRankRateGhost * (speedRateGhost ? _speedRateGhost : _speedRate);

        return spd;
    }

    /**
     *  おばけの移動速度を取得
     */
    public float GetGhostSpeed()
    {
        // Only the normal ghost speed uses the ghost slow rate. The Ijike, Waap and Medama speeds
        // below pass false and follow the character rate.
        float spd = _tuParam._ghostSpeed * GetGhostBaseRankRate(true);
        return spd;
    }
    public float GetGhostIjikeSpeed()
    {
        float spd = _tuParam._ghostIjikeSpeed * GetGhostBaseRankRate();
        return spd;
    }

    /// <summary>
    /// 逃げるアイテムゴーストのスピードをパクマンの移動速度と連動させる。
    /// </summary>
    /// <param name="addRate">プラスする数値</param>
    public float GetGhostIjikeSpeedLinkedToPacman( float addRate = 0.0f )
    {
        UpdateSpeedRate();

        // Follows the character base speed times the current rate plus addRate, with no power-up
        // factor. For example, base 1.0, rate 1.2 and addRate 0.1 give 1.3.
        float spd = GetPacmanBaseSpeed() * (_speedRate + addRate);

        return spd;
    }

    public float GetGhostWaapSpeed()
    {
        float spd = _tuParam._ghostWaapSpeed * GetGhostBaseRankRate();
        return spd;
    }
    public float GetGhostMedamaSpeed()
    {
        float spd = _tuParam._ghostMedamaSpeed * GetGhostBaseRankRate();
        return spd;
    }

    public float GetGhostSpeedMultiple()
    {
        // Gives 1 when no ghost tuning is loaded, so a multiplication by it leaves a speed
        // unchanged.
        return (_tuGhost != null) ? _tuGhost._ghostSpeedMultiple : 1.0f;
    }

    public int GetGhostRebornInitial()
    {
        UpdateSpeedRate();
        // Respawn time shrinks as the game speeds up. It is divided by _speedRate, but never by
        // less than 1, so 300 at rate 1.5 becomes 200 while rate 0.8 leaves 300. Without ghost
        // tuning the result is 0.
        int reborn = _tuGhost != null ? (int)(_tuGhost._ghostRebornInitial / Mathf.Max(1.0f, _speedRate)) : 0;
        return reborn;
    }
    public int GetGhostRebornPower()
    {
        UpdateSpeedRate();
        // Same speed scaling, applied to the global power respawn value.
        int reborn = (int)(_tuParam._ghostRebornPower / Mathf.Max(1.0f, _speedRate));
        return reborn;
    }
    public int GetGhostRebornMiss()
    {
        // The miss respawn time is not scaled by speed.
        int reborn = _tuParam._ghostRebornMiss;
        return reborn;
    }

    /**
     *  遊び開始前挙動
     */
    public void Init( int courceId )
    {
        // The course id is stored first. Every tuning object below comes from _tuParam, and the
        // map, ghost and rule rows stay unset when the course lookup fails.
        _courceId = courceId;
        _tuParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();

        if (_tuParam)
        {
            _tuCource = _tuParam.GetTuningParamCource(_courceId);
            if (_tuCource != null)
            {
                _tuCMap = _tuParam.GetTuningParamCourceMap(_tuCource.courceMapId);
                _tuGhost = _tuParam.GetTuningParamGhost(_tuCource.ghostId);
                _tuRule = _tuParam.GetTuningParamGameRule(_tuCource.gameRule);
            }

            // Replaces the default blink timer with one built from the tuning blink time and blink
            // steps for this run.
            _powerUpBlinkTimer = new BlinkTimer(
                _tuParam._ijikeBlinkTime, 30, _tuParam._ijikeBlinkStep, _tuParam._ijikeBlinkMinStep);

            // Rebuilds the auto-slow state and the four direction rects from tuning. Clearing the
            // last slow time gives TryAutoSlow a fresh reference point.
            _autoSlow.Reset(_tuParam);

            Direction.GetDirRectList(
                ref _autoSlowAreaList,
                _tuParam._pacmanAutoSlowDistanceX,
                _tuParam._pacmanAutoSlowDistanceY
            );
            _lastAutoSlowTime = 0;
        }

        // Must run after _tuCMap is set, because it reads map 0's speed row. The resets that
        // follow rebuild the counters from the course and the difficulty.
        SetMapIndexForSpeed(0);
        ScoreMng.Init( this, courceId );
        ResetZanki();
        ResetBombStock();
        ResetFruitNum();
        ResetEatGhostNum();
        ResetEatGhostLeaderNum();
        ResetSPCookieRate();

        ResetForceKill();

        // Restarts the chase cycle and cancels any forced territory, so ghosts begin a run in the
        // normal timed pattern.
        _chaseTimer.Reset( true );
        _forceTerritoryTimer.Stop();

        // Play does not start here; NotifyStart later moves the state from Setting to Playing.
        _state = State.Setting;

        // The boss demo skip flag and both animation durations are reset every run, so values set
        // through the properties do not carry over.
        BossDemoSkip = false;

        AnimDurationMinion = AnimDurationSleep = 3;
    }

    /**
     *  毎フレーム挙動
     */
    public void Update()
    {
        /* ゲーム情報更新 */
        bool bef = _powerUpTimer.IsRunning();

        // 食べられる列車が残っていなければパワーアップを打ち切る
        if (_powerUpTimer.GetTimeRate() > 0 && _powerUpTimer.IsRunning() && _tuParam._ijikeCntEnableSkip)
        {
            // The early end only applies while the timer has progressed, is still running and
            // tuning enables the skip. When the framework reports no eatable train, the timer
            // stops.
            GameFramework framework = _parentFramework as GameFramework;
            if (framework != null
                && framework.GetEatableTrainNum() <= 0)
            {
                 _powerUpTimer.Stop();

                // The timer's remaining value is turned into whole seconds for the score notice.
                // For example, 150 frames at 60 per second gives 2.
                int remainTimeSec = (int)(_powerUpTimer.GetTime() / GlobalTimer.GetFramePerSec());
                ScoreMng.NotifyEndPowerup(remainTimeSec);
            }
        }

        // パワーアップ時間更新
        _powerUpTimer.Update(1);
        //  中断した場合にパワーアップ終了通知する
        if (bef && !_powerUpTimer.IsRunning())
        {
            // bef was taken before the skip check, so this fires whenever the timer went from
            // running to not running during this call, whether by the early stop or by running
            // out.
            GameFw.Notify(GameFramework.NotifyLabel.POWERUP_END);
        }

        // UI 表示更新
        UpdateUI();


        // 追跡カウント更新
        _chaseTimer.Update(1);
        // The forced territory countdown ticks alongside the chase timer. IsChaseMode ignores the
        // chase cycle until it stops.
        _forceTerritoryTimer.Update(1);


        // スピード調整 状態更新
        _autoSlow.Update(_speedRateBase);
    }

    /**
     *  UI 表示更新 
     */
    public void UpdateUI()
    {
        // No HUD work happens without a GameFramework parent and its HUD control.
        if (GameFw == null)
        {
            return;
        }

        DisplayGame.Controll controll = GameFw.GetHudControll();
        if (controll == null)
        {
            return;
        }


        // Records freeze once the state reaches GameEnd, which keeps the values NotifyClear wrote.
        if (PlayState != State.GameEnd)
        {
            UpdateRecordUI();
        }

        // The countdown is drawn only during Playing, while the framework is playing, outside a
        // map move and outside the 3D serial eat.
        if (PlayState == State.Playing && GameFw.IsPlaying() && !GameFw.IsMoveMapState() && !GameFw.IsPacmanDuringSerialEat3D())
        {
            controll.MayDrawCountdown = true;
        }
        else
        {
            controll.MayDrawCountdown = false;
        }

        controll.NowTimerFrame = _timer.GetTime();

        //  パワーアップ中
        controll.IsPowerupPac = IsPowerup();

        // パワーアップ時間ゲージ / パワーアップ点滅 / 残機数 / ボムストック / 獲得フルーツ数 / 的中おばけ数
        if (GameFw.GetPacman() != null)
        {
            // The power gauge is hidden during kSerialEat3DSp and moved to a fixed offset during
            // kSerialEat3D.
            PacmanState pacState = GameFw.GetCurrentPacmanChara().CurrState;
            controll.IsShowPowerMaterDisplay =
                      IsPowerup() && (pacState != PacmanState.kSerialEat3DSp);
            if (pacState == PacmanState.kSerialEat3D)
            {
                controll.PowerMaterPosition = new Vector2(800f, -370f);
            }
            else
            {
                controll.PowerMaterPosition = Vector2.zero;
            }
        }
        else
        {
            controll.IsShowPowerMaterDisplay = false;
        }
        // The HUD gauge shows the share still left: 1 minus the timer's rate.
        controll.PowerupTimeRate = 1.0f - _powerUpTimer.GetTimeRate();
        controll.IsBlinkModeEnemy = IsPowerupBlinking();
        controll.IsJustBlinkEnemy = IsPowerupBlinkBright();
        // Shows one less than _zanki and never goes below zero, so 3 shows 2 and 0 shows 0.
        controll.Zanki = Mathf.Max(Zanki - 1, 0);
        controll.ShotStock = BombStock;
        controll.FruitNum = FruitNum;
        controll.EatEnemyNum = EatGhostNum;

        //  現在座標
        if (GameFw.GetPacman() != null)
        {
            controll.PacPosition = GameFw.CalcSlantPos(GameFw.GetCurrentPacmanChara().Pos);
        }
        //  迷路数（ゲージ用の空ゲージ生成のため）
        if ((Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.TIME) ||
            (Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS))  //  タイムアタックなどで使用
        {
            if (_tuCMap != null)
            {
                // Under the TIME and BOSS rules the quota is the course map count, minus one under
                // BOSS. For example, 5 maps give 5 or 4. The rule is read from the global
                // settings, not from the course row.
                controll.FruitQuota = _tuCMap.GetMapNum() - ((Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS) ? 1 : 0);
            }
        }

        //  次に出現するアイテムの情報
        MapObject currMapObj = GameFw.GetCurrentMapObj();
        if (currMapObj != null)
        {
            // The next item and its cookie rate come from the current map object and are left
            // unchanged when there is no map.
            controll.NextAppearItem = currMapObj.GetNextAppearItemType();
            controll.AppearRate = currMapObj.GetEatCookieRateForNextAppearItem();
        }

        // スペシャルパワー
        controll.SpecialPowerRate = SPCookieRate;

        // Every call starts from showing all displays, and the rule and mode checks below can then
        // hide parts of it.
        controll.IsHideOtherThanScoreDisplay = false;
        controll.IsShowTimerDisplay = true;

        if (_tuRule != null &&
            _tuRule.isStopDuringSerialEat3D && GameFw.IsPacmanDuringSerialEat3D())
        {
            // クライマックス演出中はスコア以外を非表示
            controll.IsHideOtherThanScoreDisplay = true;
        }
        else if (_tuCource != null &&
                 _tuCource.GetGameMode() == Property.GameSettingParam.GameMode.SCORE_ATTACK &&
                 PlayState == State.Playing)
        {
            // In score attack, the timer is hidden while the map changes to another floor in
            // either direction. The 3D serial eat hides everything except the score.
            if (GameFw.GetMapFramework().GetMapChangeFlag() == GameFramework.ChangeMapFlag.OTHER_FLOOR ||
                GameFw.GetMapFramework().GetMapChangeFlag() == GameFramework.ChangeMapFlag.OTHER_FLOOR_REV)
            {
                controll.IsShowTimerDisplay = false;
            }
            else if (GameFw.IsPacmanDuringSerialEat3D())
            {
                controll.IsHideOtherThanScoreDisplay = true;
            }
        }

        UpdateDebugDisdplayInfo();
    }

    /* レコード情報の更新 */
    public void UpdateRecordUI()
    {
        // Which record fields are filled depends on the global rule setting, not on the course
        // tuning.
        DisplayGame.Controll controll = GameFw.GetHudControll();
        if (controll == null)
        {
            return;
        }

        // レコード更新
        if (Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.TIME)
        {  // タイムアタック
            if (_tuRule != null && _tuRule.isClearByGoalScore)
            {
                // スコアアタック型
                controll.NowRecord  = (uint)Mathf.Min((float)ScoreMng.Score.Total, (float)_tuCource.goalScore);
                controll.ScoreQuota = _tuCource.goalScore;
            }
            else
            {
                // The time record is the raw progress timer value, which pauses under the rule,
                // compared with the stored best clear time.
                controll.NowRecord  = (uint)GetProgressTime();
                controll.BestRecord = (uint)ScoreMng.BestClearTime;
            }
        }
        else if (Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS)
        {   //  ボスゲーム
            controll.NowRecord  = (uint)GetProgressTime();
            // Under the boss rule the current field holds progress time, while the best field
            // holds the best clear _zanki.
            controll.BestRecord = (uint)ScoreMng.BestClearZanki;
        }
        else
        {  // ハイスコア or スコアアタック
            controll.NowRecord  = (uint)ScoreMng.Score.Total;
            var bestScore = (uint)ScoreMng.HighScore;
            controll.BestRecord = bestScore;
            var isScoreAttackMode = (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK);
            // Ranks are computed only in SCORE_ATTACK mode, for both the current total and the
            // stored high score. Other modes show None.
            controll.NowRank = isScoreAttackMode ? GetTuningParamCource().GetScoreAttackRank((int)ScoreMng.Score.Total) : PCE2.Define.PlayRank.None;
            controll.BestRank = isScoreAttackMode ? GetTuningParamCource().GetScoreAttackRank((int)bestScore) : PCE2.Define.PlayRank.None;
        }
    }


    /**
     *  ゲーム時間を加算
     */
    public void UpdateGameTimer()
    {
        if (_tuRule != null)
        {
            // With a rule loaded, both timers pause during a map move or the 3D serial eat when
            // the rule asks for it. Without a rule they advance on every call.
            if (_tuRule.isStopDuringMoveMap && GameFw.IsMoveMapState())
            {
                // チェイス演出中はカウントしない
            }
            else if (_tuRule.isStopDuringSerialEat3D && GameFw.IsPacmanDuringSerialEat3D())
            {
                // クライマックス演出中はカウントしない
            }
            else
            {
                GetTimer().Update(1);
                GetProgressTimer().Update(1);
            }
        }
        else
        {
            GetTimer().Update(1);
            GetProgressTimer().Update(1);
        }

        // The score manager is told on every call made while the map move state lasts, not just
        // once.
        if (GameFw.IsMoveMapState())
        {
            ScoreMng.NotifyStartMap();
        }

        // リアルタイム計測
        GetProgressTimer(realTimer: true).Update(1);
    }

    /**
     *  ゲーム開始通知
     */
    public void NotifyStart()
    {
        // The score manager is notified before the state changes to Playing, and the record HUD is
        // refreshed right away.
        ScoreMng.NotifyStart();

        PlayState = State.Playing;
        UpdateRecordUI();
    }

    /**
     *  ゲームクリア通知
     */
    public void NotifyClear()
    {
        // Score and records are finalised before the bonuses are added, so the HUD record is
        // written without them.
        ScoreMng.NotifyClear();

        UpdateRecordUI();

        // クリアボーナス
        if (GetTuningParamGameRule().isEnableZankiBonus)
        {
            // Each remaining _zanki or bomb gets one bonus call carrying its index. For example, 3
            // gives calls with 0, 1 and 2.
            for (int i = 0; i < Zanki; i++)
            {
                ScoreMng.NotifyAddZankiBonus(i);
            }
        }
        if (GetTuningParamGameRule().isEnableZanBombBonus)
        {
            for (int i = 0; i < BombStock; i++)
            {
                ScoreMng.NotifyAddBombStockBonus(i);
            }
        }

        // Set last, so later UpdateUI calls stop overwriting the records.
        PlayState = State.GameEnd;
    }

    /**
     *  ボス出現開始通知
     */
    public void NotifyStartBossAppear()
    {
        PlayState = State.BossAppear;

        // The HUD is refreshed right away so that it reflects the new phase.
        UpdateUI();
    }

    /**
     *  ボス退場開始通知
     */
    public void NotifyStartBossExit()
    {
        PlayState = State.BossExit;

        UpdateUI();
    }

    /**
     *  ボス退場終了通知
     */
    public void NotifyEndBossExit()
    {
        // The state is not changed here; the score manager is notified and the HUD refreshed.
        ScoreMng.NotifyEndBossExit();

        UpdateUI();
    }

    /**
     *  迷路移動完了通知
     */
    public void NotifyMoveMapComplete()
    {
        // Only rules with isMapTimer restart the countdown. The time comes from the current map
        // row for the chosen difficulty.
        if (_tuRule != null && _tuRule.isMapTimer)
        {
            GameTuningParamMap param = GetTuningParamMap(-1);
            int difficulty = 0;
            // Difficulty stays 0 outside adventure mode and under the boss rule.
            if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE &&
                Singleton<Property>.Instance.GameSetting.Rule != Property.GameSettingParam.GameRule.BOSS)
            {
                difficulty = Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty();
            }
            int time = param.GetMapRemainTimeByDifficulty(difficulty);
            if (_tuCource != null && _tuCource.GetGameRule() == Property.GameSettingParam.GameRule.TIME &&
                !_tuCource.IsTutorial() &&
                Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice())
            {
                // Practice runs of non-tutorial TIME courses get a longer limit. The time is
                // multiplied by _AdvPracticeTimeExpandRate and truncated, so 3600 at 1.5 becomes
                // 5400.
                time = (int)(time * _tuParam._AdvPracticeTimeExpandRate);
            }
            // The game clock becomes a countdown from that time, replacing whatever it held
            // before.
            GetTimer().InitCountDown(time, true);
        }
    }


    /**
     *  残機数を初期化
     */
    public void ResetZanki()
    {
        // Nothing changes when no course is loaded. Otherwise the count comes from the course for
        // the selected difficulty, and QuestController is told the new value.
        if (_tuCource != null)
        {
            int difficulty = GetSelectedDifficulty();

            // 残機数を初期化
            _zanki = _tuCource.GetZanki( difficulty );

            // 状態同期整合
            QuestController.NotifyStockPacmanNum(_zanki);
        }
    }

    /**
     *  残機数を追加
     */
    public void AddZanki( int num )
    {
        // No bound is applied here, so a negative num lowers the count directly.
        _zanki += num;

        // 状態同期整合
        QuestController.NotifyStockPacmanNum(_zanki);
    }


    /**
     *  ボムストック数を初期化
     */
    public void ResetBombStock(bool pacDead = false)
    {
        if (_tuCource != null)
        {
            int stock = _tuCource.GetBombStock(GetSelectedDifficulty());
            // 被弾時のストック数は半分とする
            if (pacDead)
            {
                // A death leaves half the configured stock, rounded up, so 5 becomes 3. A larger
                // current stock is kept. A smaller one is raised, but only as far as bombStockMax.
                stock = (stock / 2) + (stock % 2);
                // 現在のストック数が想定分より少ないのであれば採用
                if (_bombStock < stock)
                {
                    _bombStock = Mathf.Min(_tuCource.bombStockMax, stock);
                }
            }
            else
            {
                _bombStock = stock;
            }
        }

    }
    /// <summary>
    /// ボムストック数を変化させる。
    /// プラス値の場合はストック上限数までしか増えない。マイナス値の場合は0までしか減らない。
    /// </summary>
    public bool AddBombStock( int num = 1 )
    {
        if (_tuCource != null)
        {
            // Adding while at or over bombStockMax changes nothing and returns true. Any other
            // change, including a negative num at the maximum, is applied with a floor of 0 and
            // returns false, so a stock of 1 with num -3 becomes 0.
            if (num > 0 && _bombStock >= _tuCource.bombStockMax)
            {
                // 減らすものだった場合はMaxでも減らす
                return true;
            }

            _bombStock = Mathf.Max(0, _bombStock + num);
        }

        return false;
    }


    /**
     *  フルーツ取得数を初期化
     */
    public void ResetFruitNum()
    {
        _fruitNum = 0;
    }

    /**
     *  フルーツ獲得数を増加
     */
    public void AddFruitNum( int num = 1 )
    {
        _fruitNum += num;
    }



    /**
     *  アイテムゴースト撃破数を初期化
     */
    public void ResetEatGhostNum()
    {
        _eatGhostNum    = 0;
    }

    /**
     *  アイテムゴースト撃破数を増加
     */
    public void AddEatGhostNum( int num )
    {
        _eatGhostNum    += num;
    }


    /**
     *  リードアイテムゴースト撃破数を初期化
     */
    public void ResetEatGhostLeaderNum()
    {
        _eatGhostLeaderNum  = 0;
    }

    /**
     *  リードアイテムゴースト撃破数を増加
     */
    public void AddEatGhostLeaderNum( int num )
    {
        _eatGhostLeaderNum  += num;
    }


    /**
     *  アイテムゴーストモード中か
     */
    public bool IsPowerup()
    {
        // Power-up is defined by the timer not being stopped. Update's early-end check uses
        // IsRunning instead.
        return (_powerUpTimer.IsStop() == false);
    }

    /**
     *  アイテムゴーストモード開始
     */
    public void StartPowerup()
    {
        // The length is the tuning move distance scaled by the course powerUpTimeRate and
        // truncated, so 600 at 0.5 gives 300. Without a course row the rate is 1.
        float rate = _tuCource != null ? _tuCource.powerUpTimeRate : 1.0f;
        _powerUpTimer.InitCountDown((int)(rate * _tuParam._pacmanIjikeMoveDistance), true);
    }

    /**
     *  アイテムゴーストモード時間延長
     */
    public void ExtendPowerup( int extendTime )
    {
        if (IsPowerup())
        {
            // The extension is capped at the timer's target time, so the value can never exceed
            // the length the countdown started with.
            _powerUpTimer.SetTime( Mathf.Min( _powerUpTimer.GetTargetTime(), _powerUpTimer.GetTime() + extendTime ) );
        }
    }


    /**
     *  スペシャルパワー取得済みクッキー率を初期化
     */
    public void ResetSPCookieRate()
    {
        _specialPowerCookieRate = 0f;
    }

    /**
     *  スペシャルパワー取得済みクッキー率を加算
     */
    public void AddSPCookieRate( float rate )
    {
        // Clamped into 0 to 1, so 0.9 plus 0.3 gives 1, and a negative add stops at 0.
        _specialPowerCookieRate = Mathf.Clamp01( _specialPowerCookieRate + rate );
    }


    /**
     *  通常おばけ動作を追跡のみに設定
     */
    public void SetChaseMode()
    {
        var param = GetTuningParamMap( -1 );

        if ( param != null )
        {
            // Puts the chase timer at the end of the territory window and cancels forced
            // territory. With a positive ghostFirstAttackTime, IsChaseMode therefore turns true on
            // the next tick.
            _chaseTimer.SetTime( param.ghostTerritoryTime );
            _forceTerritoryTimer.Stop();
        }
    }

    /**
     *  通常おばけ動作を想定位置に強制設定
     */
    public void SetForceTerritoryMode( int time )
    {
        // While this countdown is running, IsChaseMode returns false whatever the chase timer
        // says.
        _forceTerritoryTimer.InitCountDown(time, true);
    }

    /**
     *  おばけが追跡状態か
     */
    public bool IsChaseMode()
    {
        var param = GetTuningParamMap( -1 );

        if ( param == null )
        {
            // Without map data, ghosts are treated as always chasing.
            return true;
        }

        float terrTime  = param.ghostTerritoryTime;
        float chaseTime = param.ghostAttackTime + terrTime;
        float firstTime = param.ghostFirstAttackTime + terrTime;
        int time = _chaseTimer.GetTime();

        // The first cycle lasts ghostFirstAttackTime plus the territory time. Later cycles last
        // ghostAttackTime plus the territory time, and are counted from the end of the first
        // cycle.
        if ( time < (int)firstTime )
        {
            chaseTime = firstTime;
        }
        else
        {
            time -= (int)firstTime;
        }

        // Chasing means the position within the cycle is past the territory window and no forced
        // territory is active. Example with territory 300, first attack 600 and attack 1200: time
        // 500 chases, time 1100 maps to 200 and does not chase, and time 1300 maps to 400 and
        // chases.
        bool isChase = ( ( (int)terrTime < (time % (int)chaseTime) ) && _forceTerritoryTimer.IsStop() );

        return isChase;
    }

    /**
     *  スピードアップ・ダウンチェックを試みる
     */
    public void TryAutoSlow( float slowSpeed )
    {
        // A slow is entered when more than _pacmanAutoSlowTimeDistance of real progress time has
        // passed since the recorded time, or when no slow is active. The time is recorded only
        // when a new slow starts from TYPE_NONE.
        if ((GetProgressTime(true) - _lastAutoSlowTime > _tuParam._pacmanAutoSlowTimeDistance)
            || _autoSlow.GetSlowType() == AutoSlow.SlowSpeedType.TYPE_NONE )
        {
            if (_autoSlow.GetSlowType() == AutoSlow.SlowSpeedType.TYPE_NONE)
            {
                _lastAutoSlowTime = GetProgressTime(true);
            }
            _autoSlow.EnterSpeedSlow( slowSpeed );
        }

        return;
    }

    /**
     *  スピードアップ・ダウン状態をリセット
     */
    public void StopAutoSlow()
    {
        // Resets the auto slow only when no slow type is active.
        if (_autoSlow.GetSlowType() == AutoSlow.SlowSpeedType.TYPE_NONE && _tuParam != null)
        {
            _autoSlow.Reset(_tuParam);
        }
    }

    /**
     *  強制クリアチェック
     */
    public bool CheckToForceKill()
    {
        // Only SCORE_ATTACK courses, or runs with no course loaded, go on to the idle checks.
        if (_tuCource != null && _tuCource.GetGameMode() != Property.GameSettingParam.GameMode.SCORE_ATTACK)
        {
            return false;
        }

        if (IsForceKill())
        {
            // もう強制クリア中
            return false;
        }

        if (IsPowerup())
        {
            // アイテム取得中はパックマンがアイテムに吸い寄せられてるので非検出
            return false;
        }

        if (GameFw.IsPlaying() == false)
        {
            return false;
        }

        int forceKillTime = GetForceKillTime();
        // The idle timers advance only on calls that pass the guards above, so power-up time and
        // time outside play are not counted.
        _noInputTimer.Update(1);
        _noMoveTimer.Update(1);

        GamePlayInput input = GameFw.GetGamePlayInput();
        if (input != null)
        {
            Direction.DIR currentDir = input.CheckInputDirection();
            // A new input direction restarts the input timer and clears _forceKillCnt, which
            // brings back _LeaveCheckTime1 as the limit.
            if (_lastInputDir != currentDir)
            {
                _noInputTimer.Reset(true);
                _lastInputDir = currentDir;
                _forceKillCnt = 0;
            }
        }

        PacmanCharacter pacman = GameFw.GetPacman() as PacmanCharacter;
        MapObject currentMap = GameFw.GetCurrentMapObj();
        if (pacman != null && currentMap != null)
        {
            Vector2 currentBlockPos = currentMap.GetBlockPos( pacman.Pos );
            // Moving to another block restarts only the move timer; the force-kill count is kept.
            if (currentBlockPos != _lastPacmanBlockPos)
            {
                _noMoveTimer.Reset(true);
                _lastPacmanBlockPos = currentBlockPos;
            }
        }

        // If either idle timer passes the limit, FORCE_KILL_START is sent and the method returns
        // true. The flag read by IsForceKill is set only by StartForceKill.
        if ((_noInputTimer.GetTime() > forceKillTime) || (_noMoveTimer.GetTime() > forceKillTime))
        {
            GameFw.Notify( GameFramework.NotifyLabel.FORCE_KILL_START );
            return true;
        }

        return false;
    }


    /// <summary>
    /// 強制クリア状態
    /// </summary>
    public bool IsForceKill()
    {
        return _isForceKill;
    }

    /// <summary>
    ///  強制クリア開始
    /// </summary>
    public void StartForceKill()
    {
        SetForceKill(true);

        // The count makes GetForceKillTime switch to _LeaveCheckTime2 for the next check.
        _forceKillCnt++;
    }

    public void EndForceKill()
    {
        if (IsForceKill())
        {
            SetForceKill(false);
            // Ending the force kill restarts both idle timers, so the next check waits a full
            // period. Nothing happens if no force kill is active.
            _noInputTimer.Reset(true);
            _noMoveTimer.Reset(true);
        }
    }

    public void ResetForceKill()
    {
        // Unlike EndForceKill, this also clears the count and reinitialises both idle timers as
        // count-up timers.
        SetForceKill( false );
        _forceKillCnt = 0;
        _noInputTimer.InitCountUp(true);
        _noMoveTimer.InitCountUp(true);
    }

    private void SetForceKill( bool flag )
    {
        _isForceKill = flag;
    }

    /**
     *  強制クリアの時間
     */
    private int GetForceKillTime()
    {
        // The tuning values are in seconds and are converted with GlobalTimer.GetFramePerSec().
        // For example, 10 at 60 per second gives 600. The second value applies after a force kill
        // has started, until the input direction changes.
        int time = ((_forceKillCnt > 0) ? _tuParam._LeaveCheckTime2 : _tuParam._LeaveCheckTime1) * (int)GlobalTimer.GetFramePerSec();
        return time;
    }



    /**
     *  結果画面遷移前の実績達成テスト
     */
    public void CheckResultAchievement( CheckPhase phase )
    {
        // Every EventID value is tried with the given phase; ids without a case do nothing.
        foreach (BaseAchievement.EventID eventId in Enum.GetValues(typeof(BaseAchievement.EventID)))
        {
            CheckAchievement(eventId, phase: phase);
        }

        // ゲーム進行

        GameRecords rec = Singleton<QuestController>.Instance.GetGameRecords();
        if (rec != null && _tuParam != null)
        {
            if (phase == CheckPhase.GameEnd || phase == CheckPhase.ResultEnd)
            {
                // Game progress is sent after the end or result phase, and never during replay
                // playback.
                if (Singleton<Property>.Instance.ReplayParam.IsReplayMode() == false)
                {
                    SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.HeroStats.SendGameProgress(rec.GetGameProgress(_tuParam));
                }
            }
        }
    }

    /// <summary>
    /// 実績解除条件があっているか調べる
    /// </summary>
    /// <param name="id"></param>
    public void CheckAchievement(BaseAchievement.EventID id, int checkParam = 0, CheckPhase phase = CheckPhase.Immediate)
    {
        // Without a loaded course, the mode defaults to NONE and the course id to 0, so every case
        // that needs a course breaks out.
        var gameMode = Property.GameSettingParam.GameMode.NONE;
        int courceId = 0;
        if (_tuCource != null)
        {
            gameMode = _tuCource.GetGameMode();
            courceId = _tuCource.courceId;
        }

        GameRecords rec = Singleton<QuestController>.Instance.GetGameRecords();
        GameRecords.SAParam saParam  = null;
        if (rec != null)
        {
            // The score attack record for this course is read from GameRecords, and the score
            // cases below use its stored score.
            saParam = rec.GetSaParam(courceId);
        }

        bool isAchieved = false;
        switch (id)
        {
            // The adventure cases differ only in the area index passed to IsClearAdventureArea.
            case BaseAchievement.EventID.Tutorial1:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.ADVENTURE) { break; }
                    if (_tuCource == null) { break; }
                    if (rec == null) { break; }
                    if (rec.IsClearAdventureArea(_tuParam, 0, _tuCource)) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.Tutorial2:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.ADVENTURE) { break; }
                    if (_tuCource == null) { break; }
                    if (rec == null) { break; }
                    if (rec.IsClearAdventureArea(_tuParam, 1, _tuCource)) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.Adventure1:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.ADVENTURE) { break; }
                    if (_tuCource == null) { break; }
                    if (rec == null) { break; }
                    if (rec.IsClearAdventureArea(_tuParam, 2, _tuCource)) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.Adventure3:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.ADVENTURE) { break; }
                    if (_tuCource == null) { break; }
                    if (rec == null) { break; }
                    if (rec.IsClearAdventureArea(_tuParam, 4, _tuCource)) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.Adventure5:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.ADVENTURE) { break; }
                    if (_tuCource == null) { break; }
                    if (rec == null) { break; }
                    if (rec.IsClearAdventureArea(_tuParam, 6, _tuCource)) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.AdventureALL:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.ADVENTURE) { break; }
                    if (_tuCource == null) { break; }
                    if (rec == null) { break; }
                    if (rec.IsClearAdventureArea(_tuParam, -1, _tuCource)) { isAchieved = true; }
                }
                break;
            //
            case BaseAchievement.EventID.ScoreAttackSingleTrain1:
                {
                    // A score tier passes when the rank of the stored record score is at or below
                    // the named PlayRank in enum order, so these tiers depend on that enum's
                    // declared order.
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.SingleTrain) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.SS) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackSingleTrain2:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.SingleTrain) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.S) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackSingleTrain3:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.SingleTrain) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.A) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackSingleTrain4:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.SingleTrain) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.B) { isAchieved = true; }
                }
                break;
            //
            case BaseAchievement.EventID.ScoreAttackMain1:
                {
                    // Same four tiers as the single-train cases, restricted to the Main score
                    // attack mode.
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.Main) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.SS) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackMain2:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.Main) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.S) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackMain3:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.Main) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.A) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackMain4:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.Main) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.B) { isAchieved = true; }
                }
                break;
            //
            case BaseAchievement.EventID.ScoreAttackHell1:
                {
                    // Same four tiers again, restricted to the Hell score attack mode.
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.Hell) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.SS) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackHell2:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.Hell) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.S) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackHell3:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.Hell) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.A) { isAchieved = true; }
                }
                break;
            case BaseAchievement.EventID.ScoreAttackHell4:
                {
                    if (phase != CheckPhase.GameEnd) { break; }
                    if (gameMode != Property.GameSettingParam.GameMode.SCORE_ATTACK) { break; }
                    if (_tuCource == null) { break; }
                    if (_tuCource.GetScoreAttackMode() != GameTuningParamCource.ScoreAttackMode.Hell) { break; }
                    if (saParam != null && _tuCource.GetScoreAttackRank((int)saParam.Score) <= PCE2.Define.PlayRank.B) { isAchieved = true; }
                }
                break;
        }

        // ロードしたリプレイを再生していた場合は送信しない。
        if (isAchieved && !Singleton<Property>.Instance.ReplayParam.IsReplayMode())
        {
            Debug.Log(string.Format("実績解除イベント呼び出し id={0}", id));
            // The send result is stored per id and overwrites any earlier entry for that id.
            _achievementRsltCheck[id] = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.Achievement.SendAchievement(id);
        }
    }


    /**
     *  ログに使用する文字列を返す
     */
    public string GetLogString()
    {
        return string.Empty;
    }

    /**
     *  デバッグ残基情報を更新
     */
    public void UpdateDebugDisdplayInfo()
    {
    }

    /**
     *  結果画面用にゲーム情報を 表示/非表示 にチェックする
     */
    public void SetResultDisdplayInfo()
    {
    }


    public GameFramework GameFw
    {
        // Null when the parent set through SetParentFramework is not a GameFramework.
        get { return _parentFramework as GameFramework; }
    }
    public int MapIndex
    {
        set { _mapIndex = value; }
        get { return _mapIndex; }
    }
    public int AccumMapIndex
    {
        set { _accumMapIndex = value; }
        get { return _accumMapIndex; }
    }
    public int Zanki
    {
        get { return _zanki; }
    }
    public int BombStock
    {
        get { return _bombStock; }
    }
    public int FruitNum
    {
        get { return _fruitNum; }
    }
    public int EatGhostNum
    {
        get { return _eatGhostNum; }
    }
    public int EatGhostLeaderNum
    {
        get { return _eatGhostLeaderNum; }
    }
    public GamePlayScore ScoreMng
    {
        get { return _scoreMng; }
    }

    public float SPCookieRate
    {
        get { return _specialPowerCookieRate; }
    }

    public int CourceId
    {
        get { return _courceId; }
    }

    public State PlayState
    {
        // The setter is public, so PlayState can also be changed from outside the Notify methods.
        get { return _state; }
        set { _state = value; }
    }

    public bool BossDemoSkip
    {
        get;
        set;
    }

    public float SpeedRateBase
    {
        get { return _speedRateBase; }
    }

    /// <summary>
    /// Fixed value of 3 with no setter, unaffected by tuning.
    /// </summary>
    public float PowerUpRushTime
    {
        get { return 3.0f; }
    }

    public int ViewMapMinionModelMax
    {
        // Together with ViewTrainMinionModelMax, this sets the per-train budget in
        // GetTrainMinionModelViewMax.
        set { _viewMinionModelMapMax = value; }
        get { return _viewMinionModelMapMax; }
    }
    public int ViewTrainMinionModelMax
    {
        set { _viewMinionModelTrainMax = value; }
        get { return _viewMinionModelTrainMax; }
    }
    public int AnimDurationMinion
    {
        set { _animDurationMinion = value; }
        get { return _animDurationMinion; }
    }
    public int AnimDurationSleep
    {
        set { _animDurationSleep = value; }
        get { return _animDurationSleep; }
    }
};
