/*
 * Implements the lead ghost of a ghost train. A state table binds each GhostState to its state
 * class and a set of GSAtr flags, and most queries (hit check, eatable, can eat Pac-Man, merge,
 * auto slow) just test those flags on the current state. Notify is the entry point for game
 * events: it mostly queues the next state via StateCtrl.SetNextState, and for an eat it runs the
 * private Eaten routine, which extends power-up, reports to the parent train and score, then sends
 * the ghost to eye run. StorePosToModel syncs model look and scale each call and starts or stops
 * colour-specific effects, keeping last-call flags so flashes change only on transitions. Nest and
 * fly timers live on the train object and are touched only while one is attached.
 */
using System.Collections.Generic;
using static Effect;
using UnityEngine;
using PCE2;
using Tuning = PCE2.TuningPacman;
using TuningGhost = PCE2.TuningGhost;
using CharacterModel = PCE2.CharacterModel;
using Define = PCE2.Define;

public class GhostLeaderCharacter : GhostTrainCharacterBase
{
    /// <summary>
    /// Upper bound on stored old positions; with 1, SetOldPos keeps only the latest position even
    /// though the list is created with capacity 4.
    /// </summary>
    private static int OldPosListNum = 1;

	/// <summary>
	/// Incremented once per Eaten call and overwritten by SetEatenCnt.
	/// </summary>
	private int _eatenCnt;
    /// <summary>
    /// Counts down from SetAutoSlow, but UpdateAutoSlow ticks it only in states flagged Slow and
    /// stops it everywhere else.
    /// </summary>
    private CountTimer _autoSlowTimer = new CountTimer(true);
    private List<Vector3> _oldPosList = new List<Vector3>(4);

	/// <summary>
	/// Previous call's leader-flash decision, so StorePosToModel creates or stops the effect only
	/// when the decision changes rather than every call.
	/// </summary>
	private bool _bLastFlash;
    /// <summary>
    /// Same edge tracking as _bLastFlash, for the rush variant of the flash.
    /// </summary>
    private bool _bLastFlashRush;
 
    /// <summary>
    /// The controller starts on the game-wait state class, gets this table, queues kGameWait and is
    /// bound to this character, so a new leader waits for the game to start.
    /// </summary>
    public GhostLeaderCharacter(int id) : base(id)
	{
        _ghostStateController = new GhostStateController(typeof(StateGhostGameWait));
        _ghostStateController.SetupStateTable(_StateTable, false);
		_ghostStateController.SetNextState(GhostState.kGameWait);
		_ghostStateController.SetCharacter(this);
	}

    /// <summary>
    /// Attributes drive behaviour: only kNormal carries HitCheck, EatCheck and Normal, so hit
    /// checks and direct eating apply in that state alone, while nest, to-angry, find-road and fly
    /// states carry EatCand and count only when IsEatable is asked with expect true. Only kNormal
    /// and kNestExit carry Slow, which the auto-slow timer needs to tick.
    /// </summary>
    private static readonly GhostStatePair[] _StateTable =
    {
        new GhostStatePair(
            GhostState.kNormal,                   // 通常
            new GhostStateParam(
                typeof(StateGhostNormal),
                GSAtr.HitCheck | GSAtr.EatCheck | GSAtr.InField
                | GSAtr.TrainTgt | GSAtr.MoveMap | GSAtr.Freeze | GSAtr.Slow | GSAtr.EnableMerge
				| GSAtr.Normal)),
		new GhostStatePair(
			GhostState.kNestLoop,                 // ネストで移動
			new GhostStateParam(
                typeof(StateGhostNestLoop),
				GSAtr.TrainTgt | GSAtr.MoveMap | GSAtr.Freeze | GSAtr.InNest | GSAtr.EnableMerge | GSAtr.EatCand)),
		new GhostStatePair(
			GhostState.kNestExit,                 // ネストから出る
			new GhostStateParam(
                typeof(StateGhostNestExit),
                GSAtr.TrainTgt | GSAtr.MoveMap | GSAtr.Freeze | GSAtr.Slow | GSAtr.InNest | GSAtr.EnableMerge | GSAtr.EatCand)),
		new GhostStatePair(
			GhostState.kBlowOut,                  // 赤目
			new GhostStateParam(
                typeof(StateGhostBlowOut),
				GSAtr.Medama | GSAtr.Exit)),
		new GhostStatePair(
			GhostState.kEscapeTrain,              // 列から出る
			new GhostStateParam(
                typeof(StateGhostEscapeTrain),
				GSAtr.TrainTgt | GSAtr.MoveMap)),
        new GhostStatePair(
            GhostState.kToAngry,                  // 激おこへ
            new GhostStateParam(
                typeof(StateGhostToAngry),
                GSAtr.InField | GSAtr.TrainTgt | GSAtr.MoveMap | GSAtr.EnableMerge | GSAtr.EatCand)),
		new GhostStatePair(
			GhostState.kMoveSameMap,              // 状態遷移　同マップ　その場移動
			new GhostStateParam(
                typeof(StateGhostMoveSameMap),
				GSAtr.InField | GSAtr.TrainTgt | GSAtr.MoveMap)),
		new GhostStatePair(
			GhostState.kMoveSameMapAdd,           // 状態遷移　同マップ　追加
			new GhostStateParam(
                typeof(StateGhostMoveSameMapAdd),
				GSAtr.InField | GSAtr.TrainTgt | GSAtr.MoveMap)),
		new GhostStatePair(
			GhostState.kMoveSameMapDel,           // 状態遷移　同マップ　削除
			new GhostStateParam(
                typeof(StateGhostMoveSameMapDelete),
				GSAtr.TrainTgt | GSAtr.Exit)),
		new GhostStatePair(
			GhostState.kMoveOtherMap,             // 状態遷移　別マップ　その場移動
			new GhostStateParam(
                typeof(StateGhostMoveOtherMap),
				GSAtr.InField | GSAtr.TrainTgt | GSAtr.MoveMap)),
		new GhostStatePair(
			GhostState.kMoveOtherMapAdd,          // 状態遷移　別マップ　追加
			new GhostStateParam(
                typeof(StateGhostMoveOtherMapAdd),
				GSAtr.InField | GSAtr.TrainTgt | GSAtr.MoveMap)),
		new GhostStatePair(
			GhostState.kMoveOtherMapDel,          // 状態遷移　別マップ　削除
			new GhostStateParam(
                typeof(StateGhostMoveOtherMapDelete),
				GSAtr.TrainTgt | GSAtr.Exit)),
		new GhostStatePair(
			GhostState.kFindRoad,                 // 状態遷移　道を探す
			new GhostStateParam(
                typeof(StateGhostFindRoad),
				GSAtr.InField | GSAtr.TrainTgt | GSAtr.MoveMap | GSAtr.EatCand)),
        new GhostStatePair(
            GhostState.kEyeRun,                   // 目走行
            new GhostStateParam(
                typeof(StateGhostEyeNestRun),
                GSAtr.Medama | GSAtr.MoveMap | GSAtr.Freeze)),
        new GhostStatePair(
            GhostState.kEyeNestEnter,             // 目ネストインエリアから進入
            new GhostStateParam(
                typeof(StateGhostEyeNestEnter),
                GSAtr.Medama | GSAtr.MoveMap | GSAtr.Freeze)),
        new GhostStatePair(
            GhostState.kEyeNestEnterHome,         // 目ネストインハウスから進入
            new GhostStateParam(
                typeof(StateGhostEyeNestEnterHome),
                GSAtr.Medama | GSAtr.MoveMap | GSAtr.Freeze)),
        new GhostStatePair(
            GhostState.kEyePassWall,              // 壁をすり抜けて移動（マップ遷移で使用）
            new GhostStateParam(
                typeof(StateGhostEyeNestPassWall),
                GSAtr.Medama | GSAtr.MoveMap)),
        new GhostStatePair(
            GhostState.kReturnNestFly,            // ネスト戻り ネスト空中
            new GhostStateParam(
                typeof(StateGhostReturnNestFly),
                GSAtr.TrainTgt | GSAtr.MoveMap | GSAtr.InNest | GSAtr.EnableMerge | GSAtr.EatCand)),
        new GhostStatePair(
            GhostState.kReturnNestWarp,           // ネスト戻り ネストにワープ
            new GhostStateParam(
                typeof(StateGhostReturnNestWarp),
                GSAtr.TrainTgt | GSAtr.MoveMap | GSAtr.InNest | GSAtr.EnableMerge | GSAtr.EatCand)),
        new GhostStatePair(
            GhostState.kGetOutNestFly,            // ネスト出発 ネスト空中
            new GhostStateParam(
                typeof(StateGhostGetOutNestFly),
                GSAtr.TrainTgt | GSAtr.MoveMap | GSAtr.InNest | GSAtr.EnableMerge | GSAtr.EatCand)),
        new GhostStatePair(
            GhostState.kDestruction,              // 殲滅戦列
            new GhostStateParam(
                typeof(StateGhostBossDestruction),
                GSAtr.TrainTgt)),
        new GhostStatePair(
            GhostState.kBossAppearance,           // ボス出現
            new GhostStateParam(
                typeof(StateGhostBossAppearance),
                GSAtr.None)),
        new GhostStatePair(
            GhostState.kBossExit,                 // ボス退場
            new GhostStateParam(
                typeof(StateGhostBossExit),
                GSAtr.None)),
        new GhostStatePair(
            GhostState.kGameWait,                 // ゲーム開始待機
            new GhostStateParam(
                typeof(StateGhostGameWait),
                GSAtr.MoveMap)),
        new GhostStatePair(
            GhostState.kGameEnd,                  // ゲーム終了
            new GhostStateParam(
                typeof(StateGhostGameEnd),
                GSAtr.None)),
    };

    ~GhostLeaderCharacter()
	{
    }
    
	/// <summary>
	/// Maps the colour type to its model; any colour outside the four listed falls back to the
	/// Akabei model.
	/// </summary>
	protected override CharacterModel.ModelList GetModelType()
	{
        switch(_colorType)
        {
        case ColorType.kAkabei: return CharacterModel.ModelList.Akabei;
        case ColorType.kPinky:  return CharacterModel.ModelList.Pinky;
        case ColorType.kAosuke: return CharacterModel.ModelList.Aosuke;
        case ColorType.kGuzuta: return CharacterModel.ModelList.Guzuta;
        default: return CharacterModel.ModelList.Akabei;
        }
	}
	
	public override Define.ObjType GetObjType()
	{
		return Define.ObjType.GhostLeader;
	}
	
	/// <summary>
	/// Normal and Eaten use the tuning ranges; None or any other type returns the caller's range
	/// unchanged, so the default of -1 passes through.
	/// </summary>
	public override float GetHitCheckRange(HitRangeType rangeType, float range = -1.0f)
	{
        switch(rangeType)
        {
        case HitRangeType.Normal:
            return TuningGhost._hitRangePacGhost;
        case HitRangeType.Eaten:
            return TuningGhost._hitRangePacIjikeGhost;
        case HitRangeType.None:
        default:
            return range;
        }
	}

    /// <summary>
    /// Distance test against the current position, plus, for the Eaten range only, against the
    /// stored old positions. Example: range 0.5, pos (1,0,0), Pos (1.6,0,0) gives 0.6 and misses,
    /// but an old position (1.2,0,0) gives 0.2 and counts as a hit.
    /// </summary>
    public override bool CheckHitRange(Vector3 pos, HitRangeType rangeType, float range, bool is3D)
    {
        // A negative result (HitRangeType.None with the default range of -1) counts as a hit at any
        // distance.
        float hitRange = GetHitCheckRange(rangeType, range);
        if (hitRange < 0.0f)
        {
            return true;
        }

        Vector3 temp = (pos - Pos);

        // For 2D checks the depth difference is dropped, so only distance in the x-y plane is
        // compared.
        if (is3D == false)
        {
            temp.z = 0.0f;
        }

        if (temp.magnitude <= hitRange)
        {
            return true;
        }

        // Testing the previous position as well lets an eat register when the ghost has just moved
        // past the target between updates.
        if (rangeType == HitRangeType.Eaten)
        {
            for (int i = 0; i < _oldPosList.Count; ++i)
            {
                temp = (pos - _oldPosList[i]);

                if (is3D == false)
                {
                    temp.z = 0.0f;
                }

                if (temp.magnitude <= hitRange)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Restarts the countdown at slowTime; it only advances while UpdateAutoSlow sees a Slow state.
    /// </summary>
    public override void SetAutoSlow(int slowTime)
    {
        _autoSlowTimer.InitCountDown(slowTime, true);
    }

    public override bool IsAutoSlow()
    {
        return _autoSlowTimer.IsRunning();
    }

    /// <summary>
    /// HitCheck exists only on kNormal, which also carries Normal, so this is true only in kNormal
    /// while IsAngry(false) is false.
    /// </summary>
    public override bool IsEnableHitCheck()
    {
        bool ret = StateCtrl.CheckStateAttr(GSAtr.HitCheck);
        if (ret && StateCtrl.CheckStateAttr(GSAtr.Normal) && IsAngry(false))
        {
            ret = false;
        }
        return ret;
    }

    /// <summary>
    /// The ghost must be frightened and power-up active; EatCheck (kNormal only) always qualifies,
    /// and with expect true EatCand states such as nest, to-angry and find-road also qualify.
    /// </summary>
    public override bool IsEatable(bool expect = true)
    {
        bool ret = IsIjike() && PlayInfo.IsPowerup() &&
            (StateCtrl.CheckStateAttr(GSAtr.EatCheck)
            || (expect ? StateCtrl.CheckStateAttr(GSAtr.EatCand) : false));
        return ret;
    }

    /// <summary>
    /// Only a non-frightened leader in kNormal or kToAngry can eat Pac-Man, and it must be angry
    /// unless the tuning hit count is negative, which removes the anger requirement.
    /// </summary>
    public override bool IsEnableEatPacman()
    {
        bool ret = false;
        if (IsIjike() == false && (CurrState == GhostState.kNormal || CurrState == GhostState.kToAngry))
        {
            if (IsAngry(true) || TuningGhost._angryTrainHitCount < 0)
            {
                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// Nest time is (4 - colour value) * 2, so a colour whose int value is 1 waits (4 - 1) * 2 = 6
    /// and higher values wait less.
    /// </summary>
    public override void StartNestTimer()
    {
        if (_trainObj != null)
        {
            _trainObj.NestCnt.SetTime((4 - (int)GetColorType()) * 2);
            _trainObj.NestCnt.Start();
        }
    }

    /// <summary>
    /// Resets before stopping so a later StartNestTimer begins from a cleared counter.
    /// </summary>
    public override void StopNestTimer()
    {
        if (_trainObj != null)
        {
            _trainObj.NestCnt.Reset(false);
            _trainObj.NestCnt.Stop();
        }
    }

    /// <summary>
    /// Advances one step per call, so the nest time is measured in update calls.
    /// </summary>
    public override void UpdateNestTimer()
    {
        if (_trainObj != null)
            _trainObj.NestCnt.Update(1);
    }

    /// <summary>
    /// Restarts the train's fly counter; nothing here is done without a train.
    /// </summary>
    public override void StartFlyTimer()
    {
        if (_trainObj != null)
            _trainObj.FlyCnt.Reset(true);
    }

    public override void StopFlyTimer()
    {
        if (_trainObj != null)
        {
            _trainObj.FlyCnt.Reset(false);
            _trainObj.FlyCnt.Stop();
        }
    }

    /// <summary>
    /// One step per call, matching UpdateNestTimer.
    /// </summary>
    public override void UpdateFlyTimer()
    {
        if (_trainObj != null)
            _trainObj.FlyCnt.Update(1);
    }

    /// <summary>
    /// Return value: HitPacman gives 1 or 0, Eaten gives 0 or 2, and every other message gives 0.
    /// </summary>
    public override int Notify(NotifyMessage msg, int param)
    {
        int ret = 0;
        switch (msg)
        {
        case NotifyMessage.PacmanDead:
            // A ghost already in an exit state is left alone; others freeze for param, fly back to
            // the nest and record a miss as the reason.
            if (IsExitState() == false)
            {
                FreezeCnt.InitCountDown(param, true);
                StateCtrl.SetNextState(GhostState.kReturnNestFly);
                SetCauseOfNest(CauseNest.kMiss);
            }
            break;
        case NotifyMessage.HitPacman:
            ret = HitPacman((Direction.DIR)param) ? 1 : 0;
            break;
        case NotifyMessage.Eaten:
            // A positive param marks a serial eat; 2 comes back when Eaten reports a 3D serial eat
            // (it returns false), otherwise 0.
            ret = (Eaten(param > 0) ? 0 : 2);
            break;
        case NotifyMessage.MoveSameMap:     // state change
            // Unlike the Add and Del variants, the in-place move is skipped for ghosts in nest
            // states.
            if (IsEnableMoveMap() && StateCtrl.CheckStateAttr(GSAtr.InNest) == false)
            {
                StateCtrl.SetNextState(GhostState.kMoveSameMap);
            }
            break;
        case NotifyMessage.MoveSameMapAdd:  // state change
            if (IsEnableMoveMap())
            {
                StateCtrl.SetNextState(GhostState.kMoveSameMapAdd);
            }
            break;
        case NotifyMessage.MoveSameMapDel:  // state change
            if (IsEnableMoveMap())
            {
                StateCtrl.SetNextState(GhostState.kMoveSameMapDel);
            }
            break;
        case NotifyMessage.MoveSameMapEnd:  // state change
            // A non-nest ghost that is not already in kNormal resumes by finding a road if it came
            // from kMoveSameMap, and otherwise, for example after kMoveSameMapAdd, escapes the
            // train. When map moves are disabled and the ghost is exiting, it is removed from the
            // game instead.
            if (IsEnableMoveMap() && StateCtrl.CheckStateAttr(GSAtr.InNest) == false && CurrState != GhostState.kNormal)
            {
                StateCtrl.SetNextState(
                    CurrState == GhostState.kMoveSameMap ?
                        GhostState.kFindRoad: GhostState.kEscapeTrain);
            }
            else if (IsExitState())
            {
                GameFw.DeleteGhost(this);
            }
            break;
        case NotifyMessage.MoveOtherMap:    // state change
            if (IsEnableMoveMap())
            {
                StateCtrl.SetNextState(GhostState.kMoveOtherMap);
            }
            break;
        case NotifyMessage.MoveOtherMapAdd: // state change
            if (IsEnableMoveMap())
            {
                StateCtrl.SetNextState(GhostState.kMoveOtherMapAdd);
            }
            break;
        case NotifyMessage.MoveOtherMapDel: // state change
            if (IsEnableMoveMap())
            {
                StateCtrl.SetNextState(GhostState.kMoveOtherMapDel);
            }
            break;
        case NotifyMessage.MoveOtherMapEnd: // state change
            // Moves to another map end with the ghost looping in the nest; exiting ghosts are
            // deleted as with the same-map end.
            if (IsEnableMoveMap())
            {
                StateCtrl.SetNextState(GhostState.kNestLoop);
            }
            else if (IsExitState())
            {
                GameFw.DeleteGhost(this);
            }
            break;
        case NotifyMessage.EndPowerUp:      // state change
            // Only a ghost in the Normal-flag state, that is kNormal, leaves through the
            // escape-train state when power-up ends.
            if (StateCtrl.CheckStateAttr(GSAtr.Normal))
            {
                StateCtrl.SetNextState(GhostState.kEscapeTrain);
            }
            break;
        case NotifyMessage.StartPowerUp:    // state change
            // A normal ghost just turns around; a leader whose train is in the nest or turning
            // angry restarts the train's get-out fly counter and flies out of the nest.
            if (StateCtrl.CheckStateAttr(GSAtr.Normal))
            {
                TurnReverse();
            }
            else if (GetParentTrainObject().IsInNest() || GetParentTrainObject().IsToAngry())
            {
                GetParentTrainObject().GetOutFlyCnt.Reset(true);
                StateCtrl.SetNextState(GhostState.kGetOutNestFly);
            }
            break;
        case NotifyMessage.Destruction:     // state change
            StateCtrl.SetNextState(GhostState.kDestruction);
            break;
        case NotifyMessage.BossAppearance:  // state change
            StateCtrl.SetNextState(GhostState.kBossAppearance);
            break;
        case NotifyMessage.BossExit:        // state change
            StateCtrl.SetNextState(GhostState.kBossExit);
            break;
        case NotifyMessage.GameWait:        // state change
            StateCtrl.SetNextState(GhostState.kGameWait);
            break;
        case NotifyMessage.GameEnd:         // state change
            StateCtrl.SetNextState(GhostState.kGameEnd);
            break;
        default:
            break;
        }

        return ret;
    }

	/// <summary>
	/// Outside Slow states the timer is stopped, so IsAutoSlow turns false as soon as the ghost
	/// leaves kNormal or kNestExit.
	/// </summary>
	protected override void UpdateAutoSlow()
	{
        if (StateCtrl.CheckStateAttr(GSAtr.Slow))
        {
            _autoSlowTimer.Update(1);
        }
        else
        {
            _autoSlowTimer.Stop();
        }
	}
	
	/// <summary>
	/// Model state is chosen by priority: eyes first, then frightened, then angry (or the train has
	/// eaten Pac-Man), otherwise normal; SetState is called only when the state actually changes.
	/// </summary>
	protected override void StorePosToModel()
	{
		base.StorePosToModel();
        
		GhostModel model = _model as GhostModel;
		if (model != null)
		{
            float modelScale = 1.0f;
			if (StateCtrl.CheckStateAttr(GSAtr.Medama))
			{
				if (model.State != PCE2.GhostModel.ModelState.Medama)
                {
                    model.SetState(PCE2.GhostModel.ModelState.Medama);     // モデルの状態設定
				}
			}
            else if (IsIjike())
			{
                if (model.State != PCE2.GhostModel.ModelState.Ijike)
                {
                    model.SetState(PCE2.GhostModel.ModelState.Ijike);    // モデルの状態設定
				}
			}
            else if(IsAngry(false) || (GetParentTrainObject() != null && GetParentTrainObject().IsEatedPacman))
			{
                if (model.State != PCE2.GhostModel.ModelState.Angry)
                {
                    model.SetState(PCE2.GhostModel.ModelState.Angry);    // モデルの状態設定
                }
                // Angry or Pac-Man-eating leaders are drawn 20% larger.
                modelScale = 1.2f;
            }
			else
			{
                if (model.State != PCE2.GhostModel.ModelState.Normal)
                {
                    model.SetState(PCE2.GhostModel.ModelState.Normal);    // モデルの状態設定
				}
			}
            // Depth is scaled only for 3D models: an angry leader gets (1.2, 1.2, 1.2) in 3D and
            // (1.2, 1.2, 1) in 2D.
            ModelScale = new Vector3(modelScale, modelScale, model.Mode == CharacterModel.CharaMode.Mode3D ? modelScale : 1.0f);
            model.SetWalkDir(_currDir);
		}

        // サークルエフェクトの設定
        // ※ここでしかやらない。
        if (_model != null
         && _model.Mode == CharacterModel.CharaMode.Mode2D
         && GameFramework.Instance != null)
        {
            // Red is the default, used for Akabei and any model type without its own case below.
            EffectID spotEffectId = EffectID.GHOST_SPOTLIGHT_RED;
            EffectID leaderFlashEffectId = EffectID.LEADER_FLASH_RED;
            EffectID leaderFlashEffectIdRush = EffectID.LEADER_FLASH_RED_RUSH;
            switch (GetModelType())
            {
            case CharacterModel.ModelList.Aosuke:
                spotEffectId = EffectID.GHOST_SPOTLIGHT_BLUE;
                leaderFlashEffectId = EffectID.LEADER_FLASH_BLUE;
                leaderFlashEffectIdRush = EffectID.LEADER_FLASH_BLUE_RUSH;
                break;
            case CharacterModel.ModelList.Guzuta:
                spotEffectId = EffectID.GHOST_SPOTLIGHT_ORANGE;
                leaderFlashEffectId = EffectID.LEADER_FLASH_ORANGE;
                leaderFlashEffectIdRush = EffectID.LEADER_FLASH_ORANGE_RUSH;
                break;
            case CharacterModel.ModelList.Pinky:
                spotEffectId = EffectID.GHOST_SPOTLIGHT_PINK;
                leaderFlashEffectId = EffectID.LEADER_FLASH_PINK;
                leaderFlashEffectIdRush = EffectID.LEADER_FLASH_PINK_RUSH;
                break;
            }

            // エフェクトの位置
            Vector3? effectGeneratePos = Pos;
            // Effects spawn at the model's pivot when it has one, otherwise at the character
            // position.
            Transform pivot = _model.GetEffectPivot();
            if (pivot != null)
            {
                effectGeneratePos = pivot.position;
            }

            // 生成or消去
            if (IsIjike())
            {
                if (GameFramework.Instance.GetGamePlayInfo().IsPowerupBlinkBright())
                {
                    GameFramework.Instance.EffectGenerator.CreateEffect(EffectID.GHOST_SPOTLIGHT_IJIKE_FLASH, (Transform)null, effectGeneratePos);
                }
                else
                {
                    GameFramework.Instance.EffectGenerator.CreateEffect(EffectID.GHOST_SPOTLIGHT_IJIKE, (Transform)null, effectGeneratePos);
                }
            }
            else
            {
                GameFramework.Instance.EffectGenerator.CreateEffect(spotEffectId, (Transform)null, effectGeneratePos);
            }

            // リーダー"は"3Dスペシャルのエフェクト
            var powerupTimer = GameFramework.Instance.GetGamePlayInfo().GetPowerupTimer();
            var secondLeft = powerupTimer.GetTimeInSec();
            var bSpecialTurn = secondLeft < GameFramework.Instance.GetGamePlayInfo().PowerUpRushTime;

            bool bFlash = IsIjike() && IsEnableSerialEat3DSp() && !bSpecialTurn;
            if (!_bLastFlash && bFlash)
            {
                // The flash is attached to the pivot, unlike the spotlight, which is spawned at a
                // position with no parent.
                GameFramework.Instance.EffectGenerator.CreateEffect(leaderFlashEffectId, pivot);
            }
            else if (_bLastFlash && !bFlash)
            {
                GameFramework.Instance.EffectGenerator.StopEffect(leaderFlashEffectId, null, false);
            }
            _bLastFlash = bFlash;

            bool bFlashRush = IsIjike() && IsEnableSerialEat3DSp() && bSpecialTurn;
            if (!_bLastFlashRush && bFlashRush)
            {
                GameFramework.Instance.EffectGenerator.CreateEffect(leaderFlashEffectIdRush, pivot);
            }
            else if (_bLastFlashRush && !bFlashRush)
            {
                GameFramework.Instance.EffectGenerator.StopEffect(leaderFlashEffectIdRush, null, false);
            }
            _bLastFlashRush = bFlashRush;
        }
	}

	public override int GetEatenCnt()
	{
		return _eatenCnt;
	}

	public override void SetEatenCnt(int cnt = 0)
	{
		_eatenCnt = cnt;
	}
	
	/// <summary>
	/// Ignores the freezeTime argument and returns the tuning leader freeze time, truncated to int.
	/// </summary>
	public override int GetEatenFreezeTime(int freezeTime)
	{
		return (int)Tuning._eatTrainLeaderFreezeTime;
	}

    /// <summary>
    /// Acts as a FIFO capped at OldPosListNum; with a cap of 1 each call replaces the single stored
    /// position.
    /// </summary>
    public override void SetOldPos(Vector3 pos)
    {
        int listNum = OldPosListNum;

        if (_oldPosList.Count >= listNum)
        {
            _oldPosList.RemoveAt(0);
        }
        _oldPosList.Add(pos);
    }

    public override void ResetOldPos()
    {
        _oldPosList.Clear();
    }

    /// <summary>
    /// Returns the newest stored position, or the current position when the list is empty, for
    /// example after ResetOldPos.
    /// </summary>
    public override Vector3 GetOldPos()
    {
        return _oldPosList.Count > 0 ? _oldPosList[_oldPosList.Count - 1] : Pos;
    }

	public override void	Term()
	{
		base.Term();

		// Detaches this leader from its train after base cleanup.
		_trainObj.SetGhostLeader(null);
	}

	public bool	IsEnableMerge()
	{
		// True in the nest, to-angry, fly and kNormal states, which all carry EnableMerge.
		return StateCtrl.CheckStateAttr(GSAtr.EnableMerge);
	}

//##################################################################################################

	private bool Eaten(bool serial = false)
	{
		// Returns false only when the parent train reports a 3D serial eat (plain or special),
		// which Notify turns into 2.
		bool ret = true;

        // リーダー食べイベント
        PlayInfo.ExtendPowerup(TuningGhost._addIjikeTimeByLeader);

        // 通知
        NotifyMessage msg = NotifyMessage.SerialEat2D;
        // Without a parent train the eat is treated as a 2D serial eat and the train follow-up
        // steps are skipped.
        if (GetParentTrainObject() != null)
        {
            msg = GetParentTrainObject().NotifySerialEat();
            if (msg == NotifyMessage.SerialEat3D || msg == NotifyMessage.SerialEat3DSp)
            {
                ret = false;
            }
        }

        // The score is reported before the train handles merged ghosts for the same message.
        PlayInfo.ScoreMng.NotifyEatGhost(serial, GetObjType(), Pos, false, false);
		
        // 後処理
        if (GetParentTrainObject() != null)
        {
            GetParentTrainObject().NotifySerialEatMergeGhost(msg);
        }

		// 状態を設定
        StateCtrl.SetNextState(GhostState.kEyeRun);
        SetCauseOfNest(CauseNest.kPowerCookie);
        _eatenCnt++;
        QuestController.NotifyEatIjikeGhost();
		
		return ret;
	}
	
	private bool IsEnableSerialEat3DSp()
	{
        // False when there is no parent train; otherwise the train decides.
        if (GetParentTrainObject() != null && GetParentTrainObject().IsEnableSerialEat3DSp())
        {
            return true;
        }
        return false;
	}
}
