/*
 * Runs the boss's side of the exit demo. Notifications through NotifyBossDemo select each step.
 * Each On method sets that step's parameters, switches _subState and restarts the counter. Update
 * then sends each tick to the matching updater. Start spawns the minions in batches while sliding
 * the boss to its starting distance. Compress shrinks the boss, and Separate hides its body and
 * tells the framework to split the minions off. FlyAway moves the boss away from the camera and
 * writes two fly-away base offsets onto the BossCharacter. The Clear, None and SerialEat steps do
 * no per-tick movement.
 */
using UnityEngine;
using PCE2;
using PCE2.Boss.Animation;

/// <summary>
/// ボスの退場アニメーションステート
/// </summary>
public class StateBossExit : StateBossBase
{
    enum SubState
    {
        None = 0,
        WaitExitMap,
        Compress,
        Separate,
        SerialEat,
        Clear,          //!< クリア画面待機
        FlyAway,        //!< 飛び去る
        Max,
    }
    /// <summary>
    /// It stays None until a Start notification arrives, and in that state Update only advances the
    /// counter.
    /// </summary>
    private SubState        _subState                   = SubState.None;        //!< サブステート
    private int             _animationTime              = 0;
    private int             _createMinionIdx            = 0;
    private int             _createMinionNum            = 0;
    private int             _pivotCount                 = 0;
    //--- 移動---
    private Vector3         _startPos                   = Vector3.zero;
    private Vector3         _targetPos                  = Vector3.zero;
    private AnimationCurve  _animationCurve             = new AnimationCurve();
    //
    private int             _createMinionCnt            = 3;

	/*!
	 * @brief コンストラクタ
	 */
	public StateBossExit()
	{
		_modeCnt.Reset( false );
	}

	/*!
	 * @brief 初期化
	 */
	public override void Init()
    {
        CharaObj.SetModelMode3D();
        
        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            // The count is read once here and passed to each minion as it is created.
            _pivotCount = model.GetPivotList().Count;
        }

        _modeCnt.Reset(true);
    }

    public override void Update()
	{
        switch (_subState)
        {
        case SubState.WaitExitMap:       UpdateWaitExitMap();        break;
        case SubState.Compress:          UpdateCompress();          break;
        case SubState.Separate:          UpdateSeparate();           break;
        case SubState.SerialEat:         UpdateSerialEat();          break;
        case SubState.FlyAway:           UpdateFlyAway();            break;
        }

        _modeCnt.Update(1);
    }

	/*!
	 * @brief 終了処理
	 */
	public override void Term()
	{
	}

    //! マップ移動可能か
    public override bool IsEnableMoveMap()
    {
        return true;
    }

    public override bool IsEnableBossDemoSkip()
	{
		// Skipping is refused while the boss leaves the map, during the clear screen and while it
		// flies away; every other step allows it.
		if (_subState == SubState.WaitExitMap || _subState == SubState.Clear || _subState == SubState.FlyAway) {
			return false;
		}
		return true;
	}

    //! 退場演出通知
    public override int NotifyBossDemo(NotifyMessageBossExit msg, int param = 0)
    {
        int ret = 0;

        // Several messages are accepted without any action, and the return value is always 0.
        switch (msg)
        {
        case NotifyMessageBossExit.Start:
            OnWaitExitMap();
            break;
        case NotifyMessageBossExit.AppearPacmanMinion:
            break;
        case NotifyMessageBossExit.CompressBoss:
            OnCompress();
            break;
        case NotifyMessageBossExit.SeparateBossMinion:
            break;
        case NotifyMessageBossExit.SerialEat:
            OnSerialEat();
            break;
        case NotifyMessageBossExit.Clear:
            OnClear();
            break;
        case NotifyMessageBossExit.FlyAwayBoss:
            OnFlyAway();
            break;
        case NotifyMessageBossExit.WaitResultUI:
            break;
        case NotifyMessageBossExit.WaitEnd:
            break;
        case NotifyMessageBossExit.SkipDemo:
            break;
        default:
            break;
        }

        return ret;
    }
    //! 退場ボスミニオンの色
    GhostCharacterBase.ColorType    GetBossMinionsColor()
    {
        GhostCharacterBase.ColorType    ret
            = GhostCharacterBase.ColorType.kAkabei;
        // A missing course tuning gives the red colour. Skin ids 0 to 3 map to the four colours,
        // and 4 or any other id falls back to red.
        if (PlayInfo.GetTuningParamCource() == null) {
            return ret;
        }
        switch (PlayInfo.GetTuningParamCource().defBossSkinId) {
            case 0:         ret = GhostCharacterBase.ColorType.kAkabei;     break;
            case 1:         ret = GhostCharacterBase.ColorType.kPinky;      break;
            case 2:         ret = GhostCharacterBase.ColorType.kAosuke;     break;
            case 3:         ret = GhostCharacterBase.ColorType.kGuzuta;     break;
            case 4:
            default:        ret = GhostCharacterBase.ColorType.kAkabei;     break;
        }
        return ret;
    }

    //! --- 退場演出 ---
    void    OnWaitExitMap()
    {
        _startPos       = CharaObj.Pos;
        _targetPos      = new Vector3(0.0f, 0.0f, AnimSetting._BossExitBossStartDistance);
        _createMinionNum = AnimSetting._BossExitBossMinionNum;
        // This is ceiling division, giving the number of ticks needed to spawn every minion; 10
        // minions at 3 per tick gives (10 + 2) / 3 = 4.
        _animationTime  = (_createMinionNum + (_createMinionCnt-1)) / _createMinionCnt;
        _animationCurve = AnimSetting._BossExitBossStartMoveCurve;
        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            model.SetAction(BossActionList.Defeating, BossActionList.None);
        }

        _subState = SubState.WaitExitMap;
        _modeCnt.Reset(true);
    }
    void    UpdateWaitExitMap()
    {
        bool    isMinion = false;
        // Each tick creates up to _createMinionCnt minions with consecutive indexes. Each one
        // starts at the boss's position and learns the total count, the pivot count and the
        // BossExit message.
        for (int idx = 0; idx < _createMinionCnt; idx++)
        {
            if (_createMinionIdx < _createMinionNum)
            {
                //--- ボスミニオン生成 ---
                // 死んであたりまえのお化けを生成する
                var bossMinion = GameFw.CreateBossMinions(GetBossMinionsColor(), CharaObj as BossCharacter, _createMinionIdx, false);
                if (bossMinion != null)
                {
                    bossMinion.Pos = CharaObj.Pos;
                    bossMinion.SetTotalCount(_createMinionNum);
                    bossMinion.SetPivotCount(_pivotCount);
                    bossMinion.Notify( NotifyMessage.BossExit, 0 );
                }

                _createMinionIdx++;
                isMinion = true;
            }
        }
        // Once every minion exists, the method returns before moving the boss, so the slide
        // advances only on ticks that spawned a minion. With zero minions it never reaches the
        // division by _animationTime.
        if (isMinion == false)
        {
            // _createMinionNumの分だけボスミニオン生成が終了していたら処理終了
            return;
        }

        float rate = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_animationTime);
        CharaObj.Pos = Vector3.Lerp(_startPos, _targetPos, _animationCurve.Evaluate(rate));
    }

    //! 圧縮
    void    OnCompress()
    {
        _animationCurve = AnimSetting._BossExitBossCompressCurve;

        SingletonMonoBehaviour<CameraManager>.Instance.Notify(CameraManager.NotifyLabel.BOSS_EXIT_SHRINK);

        _subState = SubState.Compress;
        _modeCnt.Reset(true);
    }
    //! 圧縮
    void    UpdateCompress()
    {
        // Up to the compress time, the scale runs from the compress scale at curve 0 to full size
        // at curve 1; after that it holds at the compress scale.
        float rate = _modeCnt.GetTime() / AnimSetting._BossExitBossCompressTime;
        if (rate <= 1.0f)
        {
            CharaObj.Scale = Vector3.Lerp(Vector3.one * AnimSetting._BossExitBossCompressScale, Vector3.one, _animationCurve.Evaluate(Mathf.Clamp01(rate)));
        }
        else
        {
            CharaObj.Scale = Vector3.one * AnimSetting._BossExitBossCompressScale;
        }

        // The first tick past the compress time switches to Separate, which restarts the counter,
        // so this transition runs once.
        if( _modeCnt.GetTime() > AnimSetting._BossExitBossCompressTime )
        {
            OnSeparate();
        }
    }
    //! 分離する
    void    OnSeparate()
    {
        //--- ボスのメッシュを表示から除く ---
        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            model.VisibleBody(false);
        }
        _animationTime  = AnimSetting._BossExitBossMinionExplosionTime;
        //--- ボスミニオンの分離 ---
        GameFw.NotifyBossExitMsg(NotifyMessageBossExit.SeparateBossMinion, 0);

        SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Boss_Split, null);
        SingletonMonoBehaviour<CameraManager>.Instance.Notify(CameraManager.NotifyLabel.BOSS_BREAKUP);

        _subState = SubState.Separate;
        _modeCnt.Reset(true);
    }
    //! 分離する
    void    UpdateSeparate()
    {
        float   rate    = Mathf.Clamp01((float)(_modeCnt.GetTime() / _animationTime));
        if (rate >= 1.0f)
        {
        }
    }
    void    OnSerialEat()
    {
        _subState = SubState.SerialEat;
        _modeCnt.Reset(true);
    }
    void    UpdateSerialEat()
    {
    }
    //! クリア演出
    void    OnClear()
    {
        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            model.VisibleBody(false);
        }
        _subState = SubState.Clear;
        _modeCnt.Reset(true);
    }
    //! 飛び去る
    void    OnFlyAway()
    {
        BossModel model = CharaObj.Model as BossModel;
        if (model != null)
        {
            model.VisibleBody(false);
        }
        _animationTime  = AnimSetting._BossExitFlyAwayTime;
        _animationCurve = AnimSetting._BossExitFlyAwayCurve;

        CameraPOV   pov;
        pov     = new CameraPOV();
        SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetCameraPOV(ref pov);
        // The start point is 10 units behind the camera, minus the curve's starting offset. The
        // first frame therefore sits exactly 10 units behind the camera: Lerp at curve(0) adds
        // back curve(0) times the distance.
        _startPos   = pov.localPosition + Vector3.back * 10.0f;
        _startPos.z -= _animationCurve.Evaluate(0.0f) * AnimSetting._BossExitFlyAwayDistance;
        _targetPos  = _startPos + Vector3.forward * AnimSetting._BossExitFlyAwayDistance;

        _subState  = SubState.FlyAway;
        _modeCnt.Reset(true);
    }
    //! 飛び去る
    void    UpdateFlyAway()
    {
        float rate = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_animationTime);
        CharaObj.Pos = Vector3.Lerp(_startPos, _targetPos, _animationCurve.Evaluate(rate));

        BossCharacter   bossChara = CharaObj as BossCharacter;
        if (bossChara != null)
        {
            // The two slots get the base offsets for the current boss result at this tick's rate.
            bossChara._FltAwayPos[0]    = GetFlyAwayBasePos(PlayInfo.GetBossResult(), 0, rate);
            bossChara._FltAwayPos[1]    = GetFlyAwayBasePos(PlayInfo.GetBossResult(), 1, rate);
        }
    }

    // 飛んでいくときの開始位置基底を取得
    public Vector3  GetFlyAwayBasePos(int bossRslt, int index, float rate)
    {
        AnimationSettingParam   animSetting = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();

        float   range   = animSetting._BossExitFlyAwayRange;

        float   rot     = 0.0f;
        // For results up to kWin_Four, index 0 sits at 0° (range, 0) and index 1 at 180° (-range,
        // 0); any worse result puts both at 180°. The z component is always 0.
        float   rot2    = ( bossRslt <= (int)PCE2.BossResult.kWin_Four )
            ? (index == 0) ? 0.0f : 180.0f
            : 180.0f;

        float   sec     = (rot2 + rot) * Mathf.Deg2Rad;
        Vector3 ret     = Vector3.zero;
        ret.x           = Mathf.Cos( sec ) * range;
        ret.y           = Mathf.Sin( sec ) * range;

        return ret;
    }
};
