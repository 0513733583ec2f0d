/*
 * Shared base for ghost characters. It holds mental-state flags, the freeze, nest and fly counters
 * and a state controller, and it supplies default grid movement, turning, speed and hit-range
 * logic that subclasses override. Each Update ticks the freeze counter, runs the auto-slow, seed
 * and mental hooks, and then hands control to the state controller, so states see the mental flags
 * computed that frame. Movement uses GetCanTurnDirs and SelectTurnDirection to choose a direction,
 * UpdateSpeed to set Speed, and Move to step along the grid, snapping and warping the position.
 * Abstract members leave train, home, colour and eat rules to each subclass.
 */
using UnityEngine;
using System.Collections.Generic;

using PCE2;
using CharacterModel = PCE2.CharacterModel;


public abstract class GhostCharacterBase : CharacterObject 
{
	/// <summary>
	/// Starts null, so a subclass must assign it before the first Update or any StateCtrl access.
	/// </summary>
	protected GhostStateController _ghostStateController = null;
	/// <summary>
	/// Advanced by one tick every Update; SetFreeze restarts it as a countdown.
	/// </summary>
	protected PCE2.CountTimer _freezeCnt = new PCE2.CountTimer(true);
	protected PCE2.CountTimer _nestCnt = new PCE2.CountTimer(false);
	protected PCE2.CountTimer _flyCnt = new PCE2.CountTimer(false);
	/// <summary>
	/// Map distance from the point where Pac-Man ate to this ghost, recorded by FreezeByEat only
	/// while the state has the Freeze attribute.
	/// </summary>
	protected float _lastPacmanEatDistance = 0.0f;
	/// <summary>
	/// Rebuilt every frame by UpdateMental; in this class IJIKE is the only flag it can set there.
	/// </summary>
	protected Mental _mental = Mental.NORAML;
	private Vector3 _oldPos = Vector3.zero;
	/// <summary>
	/// Running sum of Pac-Man's X plus Y, added each frame during play and exposed as RandomSeed.
	/// </summary>
	private float _guzutaRoll = 0.0f;
	/// <summary>
	/// Created on the first GetCanTurnDirs call and bound to this instance's two turn-check hooks.
	/// </summary>
	private TurnCheck _turnCheck = null;
	private bool _enableDuration = false;
	private int _animDuration = 0;
	private int _animOffset = 0;
	/// <summary>
	/// The flags combine bitwise; NORAML is zero and so means that no flag is set.
	/// </summary>
	[System.Flags]
	public enum Mental
	{
		NORAML	= 0,
		IJIKE	= (1 << 0),
		ANGRY	= (1 << 1),
		TOANGRY	= (1 << 2),
		MEDAMA	= (1 << 3),
	}
	public enum CauseNest
	{
		kStart = 0,
		kPowerCookie,
		kMiss,
		kAddNewGhost,
		kMax,
	}
	/// <summary>
	/// Values 0 to 3 feed the arithmetic in StartNestTimer, so reordering them changes nest times;
	/// kNothing is -1.
	/// </summary>
	public enum ColorType
	{
		kNothing = -1,
		kAkabei = 0,
		kPinky,
		kAosuke,
		kGuzuta,
		kMax,
	}
	public GhostCharacterBase(int id) : base(id) {
	}
	~GhostCharacterBase() {
	}
	// 列車本体にセット
	public abstract void SetParentTrainObject(TrainObject trainObj);
	// 所属している列車本体を通知
	public abstract TrainObject GetParentTrainObject();
	// 目標座標を設定
	public abstract void SetTrainTargetPos(Vector3 targetPos, int index, bool isHead = false);
	// 目標を追いかける
	public abstract bool IsEnableTrainTraget();
	// 管理index
	public abstract int GetTrainIndex();
	// 目標座標取得
	public abstract Vector3 GetTrainTargetPos();
	// 先頭か
	public abstract bool IsTrainHead();
	// 家の座標
	public abstract Vector3 GetHomePos();
	// 縄張り
	public abstract Vector3 GetTerritoryPos();
	// アオスケが着陸する座標
	public abstract Vector3 GetLandingPos();
	public abstract void SetLandingPos(Vector3 pos);
	// パックマンを倒したときの列車長さの変化率を返す
	public abstract float GetHitPacmanSpeedRate();
	public abstract float GetHitPacmanBrakeRate();
	// 色取得
	public abstract ColorType GetColorType();
	// 入家要因を取得
	public abstract CauseNest GetCauseOfNest();
	//---------------- 状態に依存する情報取得系
	public abstract bool IsEnableHitCheck();
	/// <summary>
	/// Margin used when probing the block just ahead in Move; GetOffsetMargin and
	/// SelectTurnDirection add 0.5 to it, giving 0.51.
	/// </summary>
	protected static float OFFSET_MARGINE = 0.010f;
	// 食べられる状態かチェックする.
	public abstract bool IsEatable(bool expect = true);
	// 食べられる状態かチェックする(特急の取りこぼし対策の回避判定あり).
	public abstract bool IsEnableEatPacman();
	// 反転
	public abstract bool IsEnableTurnReverse();
	//---------------
	// モデルタイプ
	protected abstract CharacterModel.ModelList GetModelType();
	// 食べられた回数を取る(同時判定で加算するからflgじゃまずい)
	public abstract int GetEatenCnt();
	public abstract void SetEatenCnt(int cnt = 0);

	//---------------
	// 更新
	public override void Update()
	{
		base.Update();
	
		// The order matters: mental flags are recomputed before the state controller runs, so
		// state logic reads this frame's IJIKE flag.
		_freezeCnt.Update(1);
		UpdateAutoSlow();
		UpdateRandomSeed();
		UpdateMental();
		StateCtrl.Update();
	}
	// Modelと接続する場合に用意する
	public override void SetupModel()
	{
	}
	public override float GetOffsetMargin()
	{
		return OFFSET_MARGINE + 0.5f;
	}
	public override int NotifyBossDemo(NotifyMessageBossAppear msg, int param)
	{
		return StateCtrl.NotifyBossDemo(msg, param);
	}
	public override int NotifyBossDemo(NotifyMessageBossExit msg, int param)
	{
		return StateCtrl.NotifyBossDemo(msg, param);
	}
	// 不動時間
	public void SetFreeze(int freezeCnt)
	{
		_freezeCnt.InitCountDown(freezeCnt, true);
	}
	public void SetMental(Mental mental)
	{
		_mental = mental;
	}
	public void AddMental(Mental mental)
	{
		_mental |= mental;
	}
	public void RemoveMental(Mental mental)
	{
		_mental &= ~mental;
	}
	public bool IsIjike()
	{
		return (_mental & Mental.IJIKE) != 0;
	}
	public bool IsAngry(bool isMove = false)
	{
		// With isMove set, only the ANGRY flag counts; otherwise TOANGRY also counts, so a ghost
		// about to turn angry already reports true.
		return isMove? (_mental & Mental.ANGRY) != 0: IsToAngry() || (_mental & Mental.ANGRY) != 0;
	}
	public bool IsToAngry()
	{
		return (_mental & Mental.TOANGRY) != 0;
	}
	public bool IsEye()
	{
		return (_mental & Mental.MEDAMA) != 0;
	}
	// 最後にキャンセル移動した時間を取りに行く
	public virtual int GetInNestTime()
	{
		return 0;
	}
	public virtual float GetHitCheckRange(CharacterObject.HitRangeType rangeType, float range = -1.0f)
	{
		// Normal and Eaten share one tuning radius. Other types return the caller's range, whose
		// default of -1 disables the distance test in CheckHitRange.
		switch(rangeType){
			case CharacterObject.HitRangeType.Normal:
				return TuningGhost._hitRangePacGhost;
			case CharacterObject.HitRangeType.Eaten:
				return TuningGhost._hitRangePacGhost;
			default:
				return range;
		}
	}
	public virtual bool CheckHitRange(Vector3 pos, CharacterObject.HitRangeType rangeType, float range, bool is3D)
	{
		// Compares the distance from this ghost to pos against the range, dropping z when is3D is
		// false. A negative range always hits: a non-Normal type with range -1 returns true at any
		// distance.
		float hitCheckRange = GetHitCheckRange(rangeType, range);
		Vector3 dst = pos - Pos;
		if(!is3D){
			dst.z = 0.0f;
		}
		if(hitCheckRange < 0.0f || dst.magnitude <= hitCheckRange){
			return true;
		}
		return false;
	}
	// ボスの足止め処理　範囲外でも行動できる
	public virtual bool IsForceWakeup()
	{
		return false;
	}
	public virtual int GetEatenFreezeTime(int freezeTime)
	{
		return freezeTime;
	}
	public virtual void SetOldPos(Vector3 pos)
	{
	}
	public virtual void ResetOldPos()
	{
		// SetOldPos is empty in this class, so this is where the base class updates _oldPos.
		_oldPos = Pos;
	}
	public virtual Vector3 GetOldPos()
	{
		return _oldPos;
	}

	public virtual bool IsChaseMode()
	{
		bool chaseMode = PlayInfo.IsChaseMode();
		return chaseMode;
	}
	public virtual void SetAutoSlow(int slowTime)
	{
	}
	public virtual bool IsAutoSlow()
	{
		return false;
	}
	public virtual void SetCauseOfNest(CauseNest cause)
	{
	}
	public virtual int GetNestTime()
	{
		return NestCnt.GetTime();
	}
	public virtual int GetFlyTime()
	{
		return FlyCnt.GetTime();
	}
	public virtual bool IsEnableMoveMap()
	{
		bool isEnable = StateCtrl.CheckStateAttr(GSAtr.MoveMap);
		return isEnable;
	}
	public virtual bool IsExitState()
	{
		bool isExitState = StateCtrl.CheckStateAttr(GSAtr.Exit);
		return isExitState;
	}
	public virtual void SetAnimDuration(int duration)
	{
	}
	protected virtual bool TurnCheckHitGhost(Vector3 pos, Direction.DIR dir)
	{
		return true;
	}
	protected virtual bool TurnCheckHitSelf(Vector3 pos, Direction.DIR dir)
	{
		return true;
	}
	public CharacterModel.CharaMode GetModelMode()
	{
		return Model != null? Model.Mode: CharacterModel.CharaMode.NoModel;
	}
	//---------------------------------------------------
	protected virtual void UpdateMental()
	{
		// 状態更新
		SetMental(Mental.NORAML);
		if(PlayInfo.IsPowerup() && GetEatenCnt() <= 0){
			AddMental(Mental.IJIKE);
		}
	}
	public virtual void UpdateTrain(Vector3 oldPos)
	{
	}
	// オートスロー中か
	protected virtual void UpdateAutoSlow()
	{
	}
	protected virtual void CheckMoveHit()
	{
	}
	// 家の時間補充
	public virtual void StartNestTimer()
	{
		// Nest time depends on colour as (4 - colour) * 2: kAkabei gets 8, kPinky 6, kAosuke 4,
		// kGuzuta 2, and kNothing (-1) gets 10.
		NestCnt.SetTime((4 - (int)GetColorType()) * 2);
		NestCnt.Start();
	}
	public virtual void StopNestTimer()
	{
		NestCnt.Reset(false);
		NestCnt.Stop();
	}
	public virtual void UpdateNestTimer()
	{
		NestCnt.Update(1);
	}
	// 飛行機乗ってる時間
	public virtual void StartFlyTimer()
	{
		FlyCnt.Reset(true);
	}
	public virtual void StopFlyTimer()
	{
		FlyCnt.Reset(false);
		FlyCnt.Stop();
	}
	public virtual void UpdateFlyTimer()
	{
		FlyCnt.Update(1);
	}
	public virtual void AddMoveDistance(float distance)
	{
	}
	public virtual void ResetMoveDistance()
	{
	}
	// 特殊な動きをする場合はこれを拡張する
	public virtual float UpdateSpeed()
	{
		Speed = PlayInfo.GetGhostSpeed() * PlayInfo.GetGhostSpeedMultiple();
		var mapObj = GetCurrentMapObj();
		// A slow block under the ghost in its current direction takes priority over the IJIKE
		// speed. Every branch is scaled by the same multiplier, and the result is stored in Speed
		// as well as returned.
		if(mapObj != null && mapObj.GetBlockParam(Pos).CheckAttr(MapParam.Attr.kGhostSlow, CurrDir, false)){
			Speed = PlayInfo.GetGhostWaapSpeed() * PlayInfo.GetGhostSpeedMultiple();
		}else if(IsIjike()){
			Speed = PlayInfo.GetGhostIjikeSpeed() * PlayInfo.GetGhostSpeedMultiple();
		}
		return Speed;
	}
	public virtual Vector3 UpdateTargetPos()
	{
		return Pos;
	}
	// 角を曲がる場合は拡張する=
	public virtual Direction.DIR SelectTurnDirection(List<Direction.DIR> dirs, Vector3 targetPos)
	{
		// Candidates are weighed with the same 0.51 margin that GetOffsetMargin returns.
		Direction.DIR turnDir = Direction.SelectTurnDirection(dirs, Pos, targetPos, CurrDir, OFFSET_MARGINE + 0.5f, GetCurrentMapObj());
		return turnDir;
	}
	// 曲がる方向を作る場合は拡張して
	public virtual TurnCheck.CheckType GetTurnDirCheckType()
	{
		TurnCheck.CheckType type = TurnCheck.CheckType.GhostFilter;
		return type;
	}
	public virtual bool GetCanTurnDirs(out List<Direction.DIR> dirs, float speed)
	{
		if(_turnCheck == null){
			_turnCheck = new TurnCheck(TurnCheckHitGhost, TurnCheckHitSelf);
		}
		// With no current map, dirs stays null and false is returned, so callers must check the
		// result before reading dirs.
		dirs = null;
		var mapObj = GetCurrentMapObj();
		if(mapObj != null){
			return _turnCheck.GetCanTurnDirs(out dirs // 移動可能方向取得
				, mapObj, Pos, speed, CurrDir, IsEnableTurnReverse(), _lastTurn, GetTurnDirCheckType());
		}
		return false;
	}
	public virtual bool CheckEnableMove(Direction.DIR dir)
	{
		return true;
	}
	public virtual bool Move(Direction.DIR dir, float speed, bool hitCheck = false)
	{
		bool isMove = true;
		// A step longer than 0.49 is split recursively, so each part probes the block ahead on its
		// own; for example, speed 1.2 becomes 0.49, 0.49 and 0.22. The result is true if any part
		// moved.
		if(speed > 0.49f){
			isMove = Move (dir, 0.49f, hitCheck);
			isMove |= Move (dir, speed - 0.49f, hitCheck);
			return isMove;
		}
		var mapObj = GetCurrentMapObj();
		if(mapObj == null){
			return false;
		}
		// Probes the block just ahead in dir; the ghost advances only if that block is walkable
		// for ghosts.
		Vector3 pos = GetOffsetPos(dir);
		var mapParam = mapObj.GetBlockParam(pos);
		if(mapParam.CheckAttr(MapParam.Attr.kGhostCanWalk, dir, false)){
			Vector3 add = speed * Direction.GetVectorDirection(dir);
			AddMoveDistance(add.magnitude);
			_Pos += add;
			// Aligns the axis across the motion to the grid.
			if(Direction.IsHorizontal(dir)){
				SnapToGridPosY(ref _Pos, speed);
			}else{
				SnapToGridPosX(ref _Pos, speed);
			}
			// After the step, if the block one margin ahead is no longer walkable, the axis of
			// motion is also snapped, leaving the ghost on the grid point before the wall.
			pos = Direction.GetOffsetPos(Pos, dir, OFFSET_MARGINE);
			if(!mapObj.GetBlockParam(pos).CheckAttr(MapParam.Attr.kGhostCanWalk, dir, false)){
				if(Direction.IsHorizontal(dir)){
					SnapToGridPosX(ref _Pos);
				}else{
					SnapToGridPosY(ref _Pos);
				}
			}
			Pos = mapObj.CheckWarpMove(Pos); // warpチェック
			// あたり判定
			if(hitCheck){
				CheckMoveHit();
			}
		}else{
			// 移動できなかった
			List<Direction.DIR> dirs;
			List<MapBlockParam> param;
			if(TurnCheck.GetCanTurnDirs( // 移動可能方向取得
				out dirs, out param, mapObj, Pos, 1.0f, _currDir, MapParam.Attr.kGhostCanWalk, false, false)){
				foreach(var dir2 in dirs){
					// 反対向き、今の向きは除外
					if(dir2 != Direction.ReverseDirection(_currDir)){
						_currDir = dir2;
						break;
					}
				}
			}
			_lastTurn.Reset();
			isMove = false;
		}
		return isMove;
	}
	// 壁に埋められたときとか	速度を限界まで出す
	public void HitMove(float speed)
	{
		// Runs only while a hit is registered, and moves along the hit direction with hit checks
		// on.
		if(!_hitParam.IsEnable()){
			return;
		}
		_lastTurn._time = 0; // 曲がりやすいように
		if(!Move(_hitParam._HitDir, speed, true)){
			// 移動できなかった
			var mapObj = GetCurrentMapObj();
			if(mapObj == null){
				return;
			}
			List<Direction.DIR> dirs;
			List<MapBlockParam> param;
			if(TurnCheck.GetCanTurnDirs( // 移動可能方向取得
				out dirs, out param, mapObj, Pos, 1.0f, _hitParam._HitDir, MapParam.Attr.kGhostCanWalk, false, false)){
				foreach(var dir2 in dirs){
					// 反対向き、今の向きは除外
					if(dir2 != _hitParam._HitDir && dir2 != Direction.ReverseDirection(_hitParam._HitDir)){
						_hitParam._HitDir = dir2;
						break;
					}
				}
			}
		}
	}
	public void TurnReverse()
	{
		// 目でなければ即反転
		if(!IsEye()){
			_currDir = Direction.ReverseDirection(_currDir);
			ResetLastTurnInfo();
		}
	}

	// 食べられても凍っていれば加算する
	public void FreezeByEat(int freezeTime, Vector3 pos, MapObject mapObj)
	{
		// 1Ｆたべたら凍らせる
		if(StateCtrl.CheckStateAttr(GSAtr.Freeze)){
			// Refreshes the freeze only when the current state has the Freeze attribute, and
			// records the map distance from pos to this ghost.
			SetFreeze(freezeTime);
			_lastPacmanEatDistance = mapObj.GetDistance(pos, Pos);
		}
	}
	// 乱数のシード
	private void UpdateRandomSeed()
	{
		var chara = GameFw.GetCurrentPacmanChara();
		// Accumulates only while a Pac-Man character exists and the game is playing.
		if(chara != null && GameFw != null && GameFw.IsPlaying()){
			_guzutaRoll += chara.PosX + chara.PosY;
		}
	}
	public GhostStateController StateCtrl { get { return _ghostStateController; } }
	public GhostState CurrState { get { return StateCtrl.CurrState; } }
	public PCE2.CountTimer FreezeCnt { get { return _freezeCnt; } }
	public PCE2.CountTimer NestCnt { get { return _nestCnt; } }
	public PCE2.CountTimer FlyCnt { get { return _flyCnt; } }
	public float LastPacmanEatDistance { get { return _lastPacmanEatDistance; } set { _lastPacmanEatDistance = value; } }
	public float RandomSeed { get { return _guzutaRoll; } }
	public bool EnableDuration { get { return _enableDuration; } set { _enableDuration = value; } }
	public int AnimDuration { get { return _animDuration; } set { _animDuration = value; } }
	public int AnimOffset { get { return _animOffset; } set { _animOffset = value; } }
	public PacmanCharacter Pacman { get { return GameFw.GetCurrentPacmanChara(); } }
	/// <summary>
	/// Null when no model is attached or the model is not a GhostModel; GetModelMode guards against
	/// this.
	/// </summary>
	public GhostModel Model { get { return _model as GhostModel; } }
}
