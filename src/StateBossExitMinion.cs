/*
 * Runs one minion's side of the exit demo, reacting to the same exit messages as the boss. Init
 * makes the minion uneatable, randomizes its wobble, and enters the wait step by notifying itself
 * with Start. While hidden, the minion stays glued to the boss. On Separate it appears and flies a
 * quadratic Bezier from its burst point to its serial-eat slot. It then wobbles at that slot until
 * the fly-away, where it follows the boss's per-index fly-away position plus a random offset.
 * WaitEnd requests deletion.
 */
using UnityEngine;
using PCE2;


/// <summary>
/// ボスミニオンの退場アニメーションステート
/// </summary>
public class StateBossExitMinion : StateBossBase
{
    enum SubState
    {
        None = 0,
        WaitExitMap,    //!< マップ移動待機
        Separate,
        SerialEat,      //!< 直列に並んで食される
        FlyAway,        //!< 飛び去る
        WaitEnd,        //!< 終了待ち
		Max,
	}
	SubState _subState = SubState.None;		//!< サブステート
    int _animationTime  = 0;
	float _flyTime;			// 飛ぶ時間
	float _flyTimeMax;		// 飛ぶ時間最大値

    //--- 移動---
	Vector3 _startPos = Vector3.zero;
	Vector3 _targetPos = Vector3.zero;
	AnimationCurve _animationCurve = new AnimationCurve();
    /// <summary>
    /// These three public points are the Bezier's start, control and end, and Exec00 sets them when
    /// the flight begins.
    /// </summary>
    public Vector3  _flyBeginPos = new Vector3();
    public Vector3  _flyEndPos   = new Vector3();
    public Vector3  _flyTopPos   = new Vector3();

    //--- 移動振動合成用 ---
    Vector3     _CycleTime  = Vector3.zero;
    float       _CycleRange = 1.0f;
    CountTimer  _CycleTimer = new CountTimer(false);

    Vector3         _flyAwayOffst       = Vector3.zero;

	public BossMinionsCharacter MinionObj	{ get { return ((BossStateController)(this._parentController)).GetCharacter() as BossMinionsCharacter; } }
	

	// 仮想関数
	protected delegate void ExecuteFunc( bool isInit );

	/*!
	 * @brief コンストラクタ
	 */
	public StateBossExitMinion()
	{
		_modeCnt.Reset( false );
	}

	/*!
	 * @brief 初期化
	 */
	public override void Init()
	{
        CharaObj.SetModelMode3D();

        // 当たらない
        if (MinionObj != null) {
            // Eating is disabled until the serial-eat step turns it back on.
            MinionObj.IsIjike = true;
            MinionObj.IsEnableEat = false;
        }

        int     min = 20;
        int     max = 60;
        // Random.Range with int arguments excludes the maximum, so each axis's wobble period is 20
        // to 59 ticks.
        _CycleTime  = new Vector3( Random.Range(min,max),Random.Range(min,max),Random.Range(min,max) );
        int     ind = MinionObj.GetTrainIndex( PlayInfo.GetBossMinionTrainNum() );
        // The minion at train index 0 gets a small wobble amplitude of 0.1 to 0.2; every other
        // minion gets 0.5 to 1.0.
        _CycleRange = ((ind != 0) ? UnityEngine.Random.Range( 0.5f, 1.0f) : UnityEngine.Random.Range( 0.1f, 0.2f) );
        _CycleTimer.Reset(true);

        // This calls its own handler, so the minion enters the wait step at creation without
        // waiting for a framework message.
        NotifyBossDemo(NotifyMessageBossExit.Start);

        _modeCnt.Reset(true);
    }

	/*!
	 * @brief 毎フレーム更新
	 */
    public override void Update()
    {
        //! サブステートに合わせて、進行
		switch ( _subState ) {
        case SubState.WaitExitMap:   UpdateWaitExitMap();         break;
        case SubState.Separate:      UpdateSeparate();            break;
        case SubState.SerialEat:     UpdateSerialEat();           break;
        case SubState.FlyAway:       UpdateFlyAway();             break;
        // Deletion is requested again on every tick until the character is removed.
        case SubState.WaitEnd:       CharaObj.RequestDelete();    break;
        }

        _modeCnt.Update(1);
    }

	/*!
	 * @brief 終了処理
	 */
	public override void Term()
	{
	}

	//----------
    //! 通知
    public override int NotifyBossDemo(NotifyMessageBossExit msg, int param = 0)
    {
        int         ret = 0;

        switch (msg) {
        case NotifyMessageBossExit.Start:               OnWaitExitMap();    break;
        case NotifyMessageBossExit.AppearPacmanMinion:  break;
        case NotifyMessageBossExit.CompressBoss:        break;
        case NotifyMessageBossExit.SeparateBossMinion:  OnSeparate();       break;
        case NotifyMessageBossExit.SerialEat:           break;
        case NotifyMessageBossExit.Clear:               OnClear();          break;
        case NotifyMessageBossExit.FlyAwayBoss:         OnFlyAway();        break;
        case NotifyMessageBossExit.WaitResultUI:        break;
        case NotifyMessageBossExit.WaitEnd:
            CharaObj.RequestDelete();
            _subState = SubState.WaitEnd;
            break;
        case NotifyMessageBossExit.SkipDemo:        break;
        default:        break;
        }

        return ret;
    }

    Vector3 GetCombineTargetPos()
    {
        Vector3     ret = Vector3.zero;
        if (MinionObj != null) {
            // This is the minion's target offset at rate 1 plus the boss's position, or zero when
            // the character is not a BossMinionsCharacter.
            ret = MinionObj.GetTargetPos(1.0f) + MinionObj.ParentBoss.Pos;
        }
        return ret;
    }

    //! マップ移動待機
    void    OnWaitExitMap()
	{
        MinionObj.IsShowModel = false;

        _subState   = SubState.WaitExitMap;
        _modeCnt.Reset(true);
    }

    //! マップ移動待機
    void    UpdateWaitExitMap()
	{
        // Following the boss each tick makes the burst start from wherever the boss stands when
        // Separate arrives.
        CharaObj.Pos = MinionObj.ParentBoss.Pos;
    }

    //! 一匹ずつ分離する
    //! パックマンの左右に並ぶ
    void    OnSeparate()
    {
        MinionObj.IsShowModel = true;

        Exec00(true);

        _subState  = SubState.Separate;
        _modeCnt.Reset(true);
    }
    //! 一匹ずつ分離する
    //! パックマンの左右に並ぶ
    void    UpdateSeparate()
    {
        Exec00(false);
    }

    void    OnSerialEat()
    {
        MinionObj.IsEnableEat = true;

        _subState  = SubState.SerialEat;
        _modeCnt.Reset(true);
    }

    void    UpdateSerialEat()
    {
        _CycleTimer.Update(1);
        // The minion sits at its serial-eat slot plus a wobble driven by its own cycle timer.
        CharaObj.Pos = (MinionObj.SerialEatPos + CharaObj.GetCycleOffset( _CycleTimer.GetTime(), _CycleTime, _CycleRange));
    }

    //! クリア演出
    void    OnClear()
    {
        MinionObj.IsShowModel = false;
    }

    //! 飛び去る
    void    OnFlyAway()
    {
        _animationTime  = AnimSetting._BossExitFlyAwayTime;

        // The direction is random in X and Y with a slight positive z, normalized and scaled by 0
        // to 1. The next line multiplies it by half the fly-away range, so a range of 4 allows
        // offsets up to 2 units.
        _flyAwayOffst   = new Vector3( Random.Range( -1.0f, 1.0f ), Random.Range( -1.0f, 1.0f ), Random.Range( 0.0f, 0.2f ) ).normalized * Random.Range( 0.0f, 1.0f );
        _flyAwayOffst  *= (AnimSetting._BossExitFlyAwayRange * 0.5f);

        MinionObj.IsShowModel = true;
        _subState       = SubState.FlyAway;
        _modeCnt.Reset(true);
    }

    //! 飛び去る
    void    UpdateFlyAway()
    {
        _CycleTimer.Update(1);

        // The position is the boss's fly-away point for this minion's index, plus its fixed
        // offset, plus the wobble.
        CharaObj.Pos = MinionObj.ParentBoss.GetFlyAwayPos( MinionObj.GetIndex() )
                     + _flyAwayOffst
                     + CharaObj.GetCycleOffset( _CycleTimer.GetTime(), _CycleTime, _CycleRange);

        if (_modeCnt.GetTime() > _animationTime) {
        }
    }

    void    Exec00( bool isInit )
    {
		AnimationSettingParam	pARAM			= GetAnimParam();
		BossMinionsCharacter	boss_minions	= MinionObj;

		if ( isInit ) {
			// The flight starts at the minion's current position, which is also stored as the
			// serial-eat base. Its end is serial-eat slot 0, also written to SerialEatPos.
			_flyBeginPos					= boss_minions.Pos;
			boss_minions._serialEatBasePos	= _flyBeginPos;
			_flyEndPos = boss_minions.SerialEatPos
				=  boss_minions.GetSerialEatPos( 0 );

            CameraPOV       camera;
            camera  = new CameraPOV();
            SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetCameraPOV(ref camera);

            float range = Random.Range(1.0f, 1.5f) * AnimSetting._BossExitBossMinionExplosionRange;
            Vector3 offst = new Vector3( Random.Range( -1.0f, 1.0f ), Random.Range( -1.0f, 1.0f ), Random.Range( -0.5f, -1.0f ) );
            // The control point lies 1 to 1.5 times the explosion range from the start, in a
            // random direction with negative z.
            _flyTopPos = _flyBeginPos + offst.normalized * range;

            _flyTime = pARAM._BossExitBossMinionExplosionTime;

		}
		else {
            // Clamped progress is reshaped by the explosion rate curve before being used as the
            // Bezier parameter.
            float   rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
            float   fate = pARAM._BossExitBossMinionExplosionRateCurve.Evaluate(rate);

            _CycleTimer.Update(1);

            boss_minions.Pos = CalcBezier(_flyBeginPos, _flyTopPos, _flyEndPos, fate)
                             + boss_minions.GetCycleOffset( _CycleTimer.GetTime(), _CycleTime, _CycleRange)
                            ;

            // The flight ends when it completes or as soon as the minion has been eaten, whichever
            // comes first.
            if (rate >= 1.0f || boss_minions.EatCount > 0)
			{
				OnSerialEat();
			}
		}
	}

	// ベジェ
	public static Vector3 CalcBezier( Vector3 p1, Vector3 p2, Vector3 p3, float rate ) {
		// This is a quadratic Bezier, (1-t)²p1 + 2(1-t)t·p2 + t²p3, with t clamped. At t = 0.5 it
		// gives 0.25p1 + 0.5p2 + 0.25p3, and it passes through p1 and p3.
		float f			= Mathf.Clamp01( rate );
		float omf		= 1.0f - f;
		float omfPow	= omf * omf;
		float omp		= 2 * omf * f;
		float fPow		= f * f;
		Vector3 p		= new Vector3(
			omfPow * p1.x + omp * p2.x + fPow * p3.x,
			omfPow * p1.y + omp * p2.y + fPow * p3.y,
			omfPow * p1.z + omp * p2.z + fPow * p3.z );

		return p;
	}
};
