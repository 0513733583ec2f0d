/*
 * Drives one Pacman minion through the boss-exit demo: a hop out of the lives display, an eating
 * run along the boss's minion trains, an orbit around the main Pacman and a final hop.
 * NotifyBossDemo maps incoming demo messages to On* setup methods. Each of these stores start and
 * target positions, a tween length and curve, sets _subState and resets _modeCnt. Update then
 * calls the handler for the current sub-state every frame and advances _modeCnt afterwards. The
 * orbit fields written by OnCombine are shared with UpdateCombine and UpdateWaitEnd, and the train
 * and target fields written in OnSerialEat are kept current by Aim.
 */
using UnityEngine;
using System;
using UI;
using static Effect;
using GameData;
using DebugData;

public class StatePacmanBossExitMinion : StatePacmanBase
{

	/// <summary>
	/// Phase of the exit sequence; Update runs a handler only for AppearPacmanMinion, Attack,
	/// AttackReturn, SerialEat, Combine, FlyAway and WaitEnd, so in None, Clear, DemoSkip and Max
	/// it only advances _modeCnt.
	/// </summary>
	private enum SubState
	{
		None = 0,
		AppearPacmanMinion,
		Attack,
		AttackReturn,
		SerialEat,
		Clear,
		Combine,
		FlyAway,
		WaitEnd,
		DemoSkip,
		Max
	};

	private SubState _subState = SubState.None;

	/// <summary>
	/// Length of the current tween in _modeCnt ticks; each handler divides the _modeCnt time by it
	/// and clamps the result to 0–1.
	/// </summary>
	private int _animationTime = 0;
	private Vector3 _startPos = Vector3.zero;
	private Vector3 _targetPos = Vector3.zero;
	private AnimationCurve _animationCurve = new AnimationCurve();

	/// <summary>
	/// Number of minion trains, read in OnSerialEat; it stays 0 before that, so IsMobPacman is true
	/// for every minion with an index of 0 or more until then.
	/// </summary>
	protected int _bossMinionTrainNum = 0;
	/// <summary>
	/// The value -1 marks no chosen ghost and is passed as such to FindEatTargetMinionTrain.
	/// </summary>
	protected int _currentTgtTrainGhostIdx = -1;
	protected int _currentTgtTrainGhostNum = -1;
	protected int _currentTgtTrainIdx = -1;
	private BossMinionsCharacter _tgtMinion = null;

	/// <summary>
	/// Target position cached when the target is found; mob minions chase this fixed point instead
	/// of the live target.
	/// </summary>
	private Vector3 _tgtMinionPos = Vector3.zero;

	/// <summary>
	/// Hover point reached after the appear hop; the attack return flies back to it.
	/// </summary>
	private Vector3 _appearPos = Vector3.zero;
	private Vector3 _flyTopPos = Vector3.zero;

	/// <summary>
	/// Orbit around the main Pacman, set in OnCombine: radius, current angle in degrees, degrees
	/// added per tick, and a rotation that tilts the XY circle into a random plane.
	/// </summary>
	private float _orbitRange = 0;
	private float _orbitDegree = 0;
	private float _orbitSpeed = 0;
	private Quaternion _orbitRotate = Quaternion.identity;

	/// <summary>
	/// Per-axis sine periods in ticks for GetCycleOffset (only y is non-zero here), the amplitude,
	/// and the tick counter that drives them.
	/// </summary>
	private Vector3 _CycleTime = Vector3.zero;
	private float _CycleRange = 1.0f;
	private PCE2.CountTimer _CycleTimer = new PCE2.CountTimer(false);

	public StatePacmanBossExitMinion()
	{
		_modeCnt.Reset(false);
	}

	public override void Init()
	{
		Pacman.SetModelMode3D();
		Pacman.IsOnTheMap = false;

		// Random.Range with int arguments excludes the upper bound, so the hover period is 60–119
		// ticks.
		_CycleTime = new Vector3(0, UnityEngine.Random.Range(60, 120), 0);
		_CycleRange = UnityEngine.Random.Range(0.5f, 1.0f);
		_CycleTimer.Reset(true);

		// Starts the sequence by sending the appear message to itself, which runs OnAppear and
		// resets _modeCnt.
		NotifyBossDemo(PCE2.NotifyMessageBossExit.AppearPacmanMinion);

		_modeCnt.Reset(true);
	}

	public override void Update()
	{
		switch (_subState)
		{
			case SubState.AppearPacmanMinion: UpdateAppear(); break;
			case SubState.Attack: UpdateAttack(); break;
			case SubState.AttackReturn: UpdateAttackReturn(); break;
			case SubState.SerialEat: UpdateSerialEat(); break;
			case SubState.Combine: UpdateCombine(); break;
			case SubState.FlyAway: UpdateFlyAway(); break;
			case SubState.WaitEnd: UpdateWaitEnd(); break;
		}
		_modeCnt.Update();
	}

	public override void Term()
	{

	}

	/// <summary>
	/// Demo messages drive the phase changes; only the listed cases act, and the result is always
	/// 0.
	/// </summary>
	public override int NotifyBossDemo(PCE2.NotifyMessageBossExit msg, int param = 0)
	{
		var ret = 0;

		switch (msg)
		{
			case PCE2.NotifyMessageBossExit.Start: break;
			case PCE2.NotifyMessageBossExit.AppearPacmanMinion:
				OnAppear();
				break;
			case PCE2.NotifyMessageBossExit.CompressBoss: break;
			case PCE2.NotifyMessageBossExit.SeparateBossMinion: break;
			case PCE2.NotifyMessageBossExit.SerialEat:
				OnSerialEat();
				break;
			case PCE2.NotifyMessageBossExit.Clear: 
				OnCombine(); break;
			case PCE2.NotifyMessageBossExit.FlyAwayBoss:
				OnFlyAway();
				break;
			case PCE2.NotifyMessageBossExit.WaitResultUI: break;
			// The end message deletes the minion directly rather than entering the WaitEnd
			// sub-state.
			case PCE2.NotifyMessageBossExit.WaitEnd:
				Pacman.RequestDelete();
				break;
			case PCE2.NotifyMessageBossExit.SkipDemo: break;
		}

		return ret;
	}

	/// <summary>
	/// True for minions beyond the train count. Example: with 4 trains, minion indices 0–2 each
	/// chase a train, and index 3 and up are mob minions.
	/// </summary>
	private bool IsMobPacman()
	{
		return (Pacman.MinionIndex + 1) >= _bossMinionTrainNum;
	}

	/// <summary>
	/// The hop starts at the HUD lives position when a HUD exists, else at the current position,
	/// and lowers the shown lives by one. It lands in a random XY direction from the current
	/// position, at 0.5–1 times _BossExitPacMinionAppearRange.
	/// </summary>
	private void OnAppear() {
		_animationTime = AnimSetting._BossExitPacMinionAppearMoveTime;
		_animationCurve = AnimSetting._BossExitPacMinionAppearMoveCurve;
		_startPos = Pacman.Pos;

		DisplayGame.Controll hud = GameFw.GetHudControll();
		if (hud != null)
		{
			_startPos = hud.GetZankiPosition();
			hud.Zanki = hud.Zanki - 1;   
		}

		var randomStartRange = UnityEngine.Random.Range(0.5f, 1.0f);
		var randomStartVec = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), 0).normalized;
		_targetPos = Pacman.Pos + randomStartVec * AnimSetting._BossExitPacMinionAppearRange * randomStartRange;

		Pacman.Model.SetAction(PCE2.Pacman.Animation.PacmanActionList.Jump);
		SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Appear_Bunshin);
		// Serial eating is blocked until the hop lands.
		Pacman.IsEnableSerialEat = false;

		_subState = SubState.AppearPacmanMinion;
		_modeCnt.Reset(true);
	}

	private void UpdateAppear()
	{

		// Example: an _animationTime of 30 and a time of 15 give t 0.5, which the curve eases
		// before the lerp.
		var t = Mathf.Clamp01(_modeCnt.GetTime() / (float)_animationTime);
		Pacman.Pos = Vector3.Lerp(_startPos, _targetPos, _animationCurve.Evaluate(t));
		// From landing on, this block runs every frame: it re-enables serial eating, records the
		// hover point and faces the boss, or forward if there is none.
		if (t >= 1.0f)
		{
			Pacman.Model.BreakAnimation();
			Pacman.Model.ResetRotate();
			Pacman.IsEnableSerialEat = true;

			_appearPos = Pacman.Pos;
			SetModelQuat(Vector3.forward, Vector3.up);

			var boss = this.GameFw.GetBossCharacter();
			if (boss != null)
			{
				SetModelQuat((boss.Pos - Pacman.Pos).normalized, Vector3.up);
			}

			_CycleTimer.Update();
			// The offset is added to the current position each frame, not to _appearPos.
			Pacman.Pos += GetCycleOffset(_CycleTimer.GetTime(), _CycleTime, _CycleRange);
			Pacman.WalkPatternByTime = 4;
		}
	}

	/// <summary>
	/// Dives from the current position toward (0, 0, _BossExitBossStartDistance) and faces that
	/// way; UpdateAttack hands over to OnAttackReturn when the tween ends.
	/// </summary>
	private void OnAttack()
	{
		_startPos = Pacman.Pos;
		_targetPos = new Vector3(0,0,AnimSetting._BossExitBossStartDistance);
		_animationTime = AnimSetting._BossExitPacMinionAttackTime;
		_animationCurve = AnimSetting._BossExitPacMinionAttackMoveCurve;
		SetModelQuat((_targetPos - _startPos).normalized, Vector3.up);

		_subState = SubState.Attack;
		_modeCnt.Reset(true);
	}

	private void UpdateAttack()
	{
		var t = Mathf.Clamp01(_modeCnt.GetTime() / (float)_animationTime);
		Pacman.Pos = Vector3.Lerp(_startPos, _targetPos, _animationCurve.Evaluate(t));
		Pacman.WalkPatternByTime = 2;

		if (t >= 1.0f)
		{
			OnAttackReturn();
		}
	}

	private void OnAttackReturn()
	{
		_startPos = Pacman.Pos;
		_targetPos = _appearPos;
		// The arc's control point is the halfway point raised to a height of 5–10.
		_flyTopPos = Vector3.Lerp(Pacman.Pos, _appearPos, 0.5f);
		_flyTopPos.y = UnityEngine.Random.Range(1.0f, 2.0f) * 5.0f;

		_animationTime = AnimSetting._BossExitPacMinionAttackReturnTime;
		_animationCurve = AnimSetting._BossExitPacMinionAttackReturnMoveCurve;

		Pacman.Model.SetAction(PCE2.Pacman.Animation.PacmanActionList.Jump);

		_subState = SubState.AttackReturn;
		_modeCnt.Reset(true);
	}

	private void UpdateAttackReturn()
	{
		var t = Mathf.Clamp01(_modeCnt.GetTime() / (float)_animationTime);
		var poll = _animationCurve.Evaluate(t);

		// The curve-eased t is passed to StateBossExitMinion.CalcBezier, with the raised midpoint
		// as the middle point.
		Pacman.Pos = StateBossExitMinion.CalcBezier(_startPos, _flyTopPos, _targetPos, poll);

		if (t >= 1.0f)
		{
			Pacman.Model.BreakAnimation();
			// On arrival the model faces from the hover point toward where the attack ended.
			SetModelQuat((_startPos - _targetPos).normalized, Vector3.up);

			Pacman.WalkPatternByTime = 2;
		}
	}

	/// <summary>
	/// Starts the eating run: attaches the trail effect to the model's effect pivot (or to the
	/// model transform), uses _BossExitPacPerfectEatBaseTime as the speed curve length and picks
	/// the first train.
	/// </summary>
	private void OnSerialEat()
	{
		Pacman.Model.BreakAnimation();
		Pacman.Model.ResetRotate();

		if (Pacman.Model != null)
		{
			//残像エフェクト    
			var parent = Pacman.Model.Model.transform;
			var pivot = Pacman.Model.GetEffectPivot();
			if(pivot != null)
			{
				parent = pivot;
			}                          
			GameFramework.Instance.EffectGenerator.CreateEffect(EffectID.PACMAN_TRAIL, parent);
		}

		_animationTime = AnimSetting._BossExitPacPerfectEatBaseTime;
		_animationCurve = AnimSetting._BossExitPacEatSpeedRateCurve;

		// At least one train is required: a count of 0 makes the modulo below throw
		// DivideByZeroException.
		_bossMinionTrainNum = PlayInfo.GetBossMinionTrainNum();
		// Mob minions start at ghost 4; train minions pass -1.
		_currentTgtTrainGhostIdx = IsMobPacman() ? 4 : -1;
		// Example: with 4 trains, MinionIndex 1 targets train 2, and MinionIndex 3 wraps to train
		// 0.
		_currentTgtTrainIdx = (Pacman.MinionIndex + 1) % _bossMinionTrainNum;
		_subState = SubState.SerialEat;
		_modeCnt.Reset(true);
	}

	private void UpdateSerialEat()
	{

		// A new target is looked up only when none is held; Aim clears _tgtMinion after each eat,
		// so the next frame picks the next ghost.
		if (_tgtMinion == null)
		{
			_tgtMinion = GameFw.FindEatTargetMinionTrain(_currentTgtTrainIdx, _bossMinionTrainNum, _currentTgtTrainGhostIdx);
			if (_tgtMinion != null)
			{
				_currentTgtTrainGhostIdx = _tgtMinion.GetTrainGhostIndex(_bossMinionTrainNum);
				_currentTgtTrainGhostNum = _tgtMinion.GetTrainGhostNum(_bossMinionTrainNum);
				_tgtMinionPos = _tgtMinion.Pos;
			}
		}

		Exec00(_tgtMinion);
	}

	/// <summary>
	/// Stops the trail and places the minion on a random orbit around the main Pacman, or around
	/// the origin if there is none.
	/// </summary>
	private void OnCombine()
	{
		Pacman.Model.BreakAnimation();
		Pacman.Model.ResetRotate();
		GameFramework.Instance.EffectGenerator.StopEffect(EffectID.PACMAN_TRAIL);

		_startPos = Pacman.Pos;
		_targetPos = Vector3.zero;
		_animationTime = 30;

		// Minions with an index below 4 use 0.5–1 × radius2; the others use 0.5–2 × radius.
		if (Pacman.MinionIndex < 4)
		{
			_orbitRange = AnimSetting._BossExitPacMinionEndOrbitRadius2 * UnityEngine.Random.Range(0.5f, 1.0f);
		}
		else
		{
			_orbitRange = AnimSetting._BossExitPacMinionEndOrbitRadius * UnityEngine.Random.Range(0.5f, 2.0f);
		}
		// Degrees per tick, 0.5–2 × the setting, with a random sign for direction.
		_orbitSpeed = AnimSetting._BossExitPacMinionEndOrbitDegree * UnityEngine.Random.Range(0.5f, 2.0f) * (UnityEngine.Random.value < 0.5f ? -1.0f : 1.0f);
		_orbitDegree = UnityEngine.Random.Range(0.0f, 360.0f);

		var orbitRotVec = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
		_orbitRotate = Quaternion.identity;
		// Tilts the circle so that its normal, Vector3.forward, points along a random direction.
		_orbitRotate.SetFromToRotation(Vector3.forward, orbitRotVec.normalized);

		var pacman = GameFw.GetPacman() as PacmanCharacterBase;
		var pos = pacman != null ? pacman.Pos : Vector3.zero;
		// Pacman.Pos is set here only to read the orbit start into _targetPos; _startPos was
		// captured earlier, so UpdateCombine's first frame lerps from it.
		Pacman.Pos = pos + _orbitRotate * new Vector3(Mathf.Cos(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, Mathf.Sin(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, 0);
		_targetPos = Pacman.Pos;

		_subState = SubState.Combine;
		_modeCnt.Reset(true);
	}

	private void UpdateCombine()
	{
		// For the first 30 ticks the minion moves straight to the orbit start; after that it
		// orbits.
		var t = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_animationTime);
		if (t < 1.0f)
		{
			Pacman.Pos = Vector3.Lerp(_startPos, _targetPos, t);
			SetModelQuat((_targetPos - _startPos).normalized, Vector3.up);
		}
		else
		{
			// The centre is read each tick, so the orbit follows the main Pacman, and the model
			// faces along the step from the previous point to the next. Example: an _orbitSpeed of
			// 3 gives one lap every 120 ticks.
			var pacman = GameFw.GetPacman() as PacmanCharacterBase;
			var pos = pacman != null ? pacman.Pos : Vector3.zero;
			var beforePos = new Vector3(Mathf.Cos(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, Mathf.Sin(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, 0); 
			_orbitDegree += _orbitSpeed;
			var afterPos = new Vector3(Mathf.Cos(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, Mathf.Sin(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, 0);

			beforePos = _orbitRotate * beforePos + pos;
			afterPos = _orbitRotate * afterPos + pos;

			Pacman.Pos = afterPos;
			SetModelQuat((afterPos - beforePos).normalized, Vector3.up);
			Pacman.WalkPatternByTime = 2;
		}
	}

	private void OnFlyAway()
	{
		_startPos = Pacman.Pos;

		// Freezes the base position and sets a hop period of 30–59 ticks.
		_CycleTime = new Vector3(0, UnityEngine.Random.Range(30, 60), 0);
		_CycleRange = UnityEngine.Random.Range(0.5f, 1.0f);
		_CycleTimer.Reset(true);

		_subState = SubState.FlyAway;
		_modeCnt.Reset(true);
	}

	private void UpdateFlyAway()
	{
		var time = _modeCnt.GetTime();
		// For 80 ticks the minion hops above _startPos; after that its position is left as it is.
		if(time < 80)
		{
			_CycleTimer.Update();
			Pacman.Pos = _startPos + GetCycleOffset(_CycleTimer.GetTime(), _CycleTime, _CycleRange, true);
			Pacman.WalkPatternByTime = 2;
		}
		else
		{
			Pacman.WalkPatternByTime = -2;
		}       

		var boss = this.GameFw.GetBossCharacter();
		if (boss != null)
		{
			SetModelQuat((boss.Pos - Pacman.Pos).normalized, Vector3.up);
		}
	}

	private void OnWaitEnd()
	{
		_subState = SubState.WaitEnd;
		_modeCnt.Reset(true);
	}

	/// <summary>
	/// The orbit angle advances every tick, but the minion moves along the orbit only when the boss
	/// result is perfect; otherwise it keeps its position.
	/// </summary>
	private void UpdateWaitEnd()
	{
		var pacman = GameFw.GetPacman() as PacmanCharacterBase;
		var pos = pacman != null ? pacman.Pos : Vector3.zero;
		var beforePos = new Vector3(Mathf.Cos(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, Mathf.Sin(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, 0);
		_orbitDegree += _orbitSpeed;
		var afterPos = new Vector3(Mathf.Cos(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, Mathf.Sin(_orbitDegree * Mathf.Deg2Rad) * _orbitRange, 0);
		beforePos = _orbitRotate * beforePos + pos;
		afterPos = _orbitRotate * afterPos + pos;

		if (PlayInfo.IsBossResultPerfect())
		{
			Pacman.Pos = afterPos;
			SetModelQuat((afterPos - beforePos).normalized, Vector3.up);
			Pacman.WalkPatternByTime = -2;
		}
	}

	protected bool CheckEatMinion(Vector3 tgtPos)
	{
		var ret = false;

		var distance = (tgtPos - Pacman.Pos).magnitude;
		// A hit when the distance is at most the ghost tuning's _hitRangePacIjikeGhost.
		if (distance <= PlayInfo.GetTuningParamGhost()._hitRangePacIjikeGhost)
		{
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// With upVec at Vector3.up, upQ is identity, so the result turns the model's local left axis
	/// onto dirVec.
	/// </summary>
	protected void SetModelQuat(Vector3 dirVec, Vector3 upVec)
	{
		var upQ = Quaternion.identity;
		var dirQ = Quaternion.identity;

		upQ.SetFromToRotation(Vector3.up, upVec);
		dirQ.SetFromToRotation(Vector3.left, dirVec);

		Pacman.ModelQuat = dirQ * upQ;
	}

	/// <summary>
	/// Moves v units toward the target, clamped to the remaining distance so it never overshoots; a
	/// v of 0 skips both the move and the hit check.
	/// </summary>
	protected void Aim(BossMinionsCharacter tgtMinion, float v)
	{
		if (v == 0)
		{
			return;
		}

		var startPos = this.Pacman.Pos;
		// Mob minions chase the position cached at lookup.
		var tgtPos = IsMobPacman() ? _tgtMinionPos : tgtMinion.Pos;

		var diff = (tgtPos - startPos);
		var normalizedVec = diff.normalized;

		var pos = normalizedVec * Mathf.Clamp(v, 0, diff.magnitude) + startPos;
		this.Pacman.Pos = pos;
		SetModelQuat(normalizedVec, Vector3.up);

		Pacman.WalkPatternByTime = 1;

		var isHit = CheckEatMinion(tgtPos);
		if (isHit)
		{
			var isPerfect = false;
			// _modeCnt is reset only in OnSerialEat, so every eat after
			// _BossExitPacPerfectEatBaseTime ticks of the run is marked perfect.
			var t = (float)_modeCnt.GetTime() / AnimSetting._BossExitPacPerfectEatBaseTime;
			if (t >= 1.0f)
			{
				isPerfect = true;
			}

			Pacman.EatBossMinion(tgtMinion, !IsMobPacman(), isPerfect);

			// Mob minions skip 5 ghosts and train minions 1, wrapping at the train's ghost count.
			// Example: 8 ghosts with mob index 4 gives 9 % 8 = 1.
			_currentTgtTrainGhostIdx = (_currentTgtTrainGhostIdx + (IsMobPacman() ? 5 : 1)) % _currentTgtTrainGhostNum;
			_tgtMinion = null;

			if (IsMobPacman())
			{
				// Int Random.Range excludes the max, so with 4 trains the next train is 1 or 2.
				_currentTgtTrainIdx = UnityEngine.Random.Range(1, _bossMinionTrainNum - 1);
			}
		}
	}

	/// <summary>
	/// With no target, clears the target bookkeeping and returns true; otherwise computes this
	/// tick's step and passes it to Aim.
	/// </summary>
	protected bool Exec00(BossMinionsCharacter tgtMinion)
	{
		var ret = false;
		var pacBossExitParam = this.AnimSetting;

		if (tgtMinion == null)
		{
			_startPos = Pacman.Pos;
			_currentTgtTrainGhostIdx = -1;
			_currentTgtTrainGhostNum = -1;
			_tgtMinionPos = Vector3.zero;
			ret = true;
		}
		else
		{
			Pacman.Speed = GameFramework.Instance.GetGamePlayInfo().GetPacmanBaseSpeed();

			var t = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_animationTime);
			float accelRate = _animationCurve.Evaluate(t);
			// Example: base speed 0.1, rate 2, curve 0.5, mob: 0.1 × 2 × 0.5 × 1.1 × 1.2 = 0.132
			// units this tick.
			var speed = Pacman.Speed * pacBossExitParam._BossExitPacEatSpeedRate * accelRate * (IsMobPacman() ? 1.1f : 1.0f) * 1.2f;  

			Aim(tgtMinion, speed);    
		}

		return ret;
	}

	/// <summary>
	/// Each axis is sin(2π × (cnt mod period) / period) × cycleRange, or 0 where the period is 0.
	/// isHop takes absolute values, so the motion bounces only one way. Example: period 60 and cnt
	/// 45 give -1, or +1 with isHop.
	/// </summary>
	public Vector3 GetCycleOffset(int cnt, Vector3 cycleTime, float cycleRange, bool isHop = false)
	{
		Vector3 offPos = new Vector3(
			cycleTime.x == 0 ? 0 : Mathf.Sin((cnt % (int)cycleTime.x) / cycleTime.x * Mathf.PI * 2),
			cycleTime.y == 0 ? 0 : Mathf.Sin((cnt % (int)cycleTime.y) / cycleTime.y * Mathf.PI * 2),
			cycleTime.z == 0 ? 0 : Mathf.Sin((cnt % (int)cycleTime.z) / cycleTime.z * Mathf.PI * 2)
			) * cycleRange;

		if (isHop)
		{
			offPos.x *= (offPos.x < 0 ? -1 : 1);
			offPos.y *= (offPos.y < 0 ? -1 : 1);
			offPos.z *= (offPos.z < 0 ? -1 : 1);
		}

		return offPos;
	}

	public PacmanMinionCharacter Pacman
	{
		// The `as` cast yields null if the controller's character is not a minion.
		get { return ((PacmanStateController)_parentController).GetPacmanCharacter() as PacmanMinionCharacter; }
	}

	public GameFramework GameFw
	{
		get { return (GameFramework)this.Pacman.GetParentFramework(); }
	}

	public GamePlayInfo PlayInfo
	{
		get { return this.GameFw.GetGamePlayInfo(); }
	}


}
