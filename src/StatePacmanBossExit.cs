/*
 * Moves the hero through the boss exit demo in answer to the game state's messages. NotifyBossDemo
 * maps each NotifyMessageBossExit to a handler that sets _subState and resets _modeCnt, and Update
 * does the per-tick work for AppearPacmanMinion and SerialEat. SerialEat keeps choosing a target,
 * moving to it and eating it on contact until no target is found. EatEnd then makes
 * IsCompleteBossDemo true. Clear and SkipDemo both drop the target and turn the hero to the boss.
 */
using UnityEngine;
using PCE2;

// The hero in the boss exit demo: sends out one clone per life left, then eats the boss minions
// (train 0 first) until none remain, which lets the demo go on to the clear.
public class StatePacmanBossExit : StatePacmanBase
{
	enum SubState
	{
		None = 0,
		WaitExitMap,		// ボスの退場開始
		AppearPacmanMinion,	// 分身を出す
		SerialEat,			// ミニオンを食べる
		EatEnd,				// 食べ終わり
		Clear,				// クリア演出
	}

	// サブステート
	private SubState _subState = SubState.None;
	// 出す分身の数
	private int _minionNum = 0;
	/// <summary>
	/// Index of the next clone to create, and so also the number created so far in this phase.
	/// </summary>
	private int _createMinionIdx = 0;
	// 食べる対象
	private BossMinionsCharacter _tgtMinion = null;

	public override void Init()
	{
		Pacman.SetModelMode3D();
		_subState = SubState.None;
		_tgtMinion = null;
		_modeCnt.Reset(true);
	}

	public override void Update()
	{
		switch (_subState)
		{
		case SubState.AppearPacmanMinion:	UpdateAppearPacmanMinion();	break;
		case SubState.SerialEat:			UpdateSerialEat();			break;
		}
		// The counter advances after the sub-state work, so the first Update after a message sees
		// time 0 and the first clone appears at once.
		_modeCnt.Update(1);
	}

	public override void Term()
	{
	}

	public override bool IsCompleteBossDemo()
	{
		return _subState == SubState.EatEnd || _subState == SubState.Clear;
	}

	public override int NotifyBossDemo(NotifyMessageBossExit msg, int param = 0)
	{
		switch (msg)
		{
		case NotifyMessageBossExit.Start:				OnWaitExitMap();		break;
		case NotifyMessageBossExit.AppearPacmanMinion:	OnAppearPacmanMinion();	break;
		case NotifyMessageBossExit.SerialEat:			OnSerialEat();			break;
		case NotifyMessageBossExit.Clear:
		case NotifyMessageBossExit.SkipDemo:			OnClear();				break;
		}
		return 0;
	}

	private void OnWaitExitMap()
	{
		FaceBoss();
		_subState = SubState.WaitExitMap;
		_modeCnt.Reset(true);
	}

	private void OnAppearPacmanMinion()
	{
		DisplayGame.Controll hud = GameFw.GetHudControll();
		_minionNum = (hud != null) ? hud.Zanki : 0;
		_createMinionIdx = 0;
		_subState = SubState.AppearPacmanMinion;
		_modeCnt.Reset(true);
	}

	// One clone every _BossExitPacMinionAppearIntervalTime frames, starting from the hero.
	private void UpdateAppearPacmanMinion()
	{
		// The clone with index i waits until the counter reaches i times the interval. With an
		// interval of 10 and 3 lives, clones appear at 0, 10 and 20.
		if (_createMinionIdx >= _minionNum || _modeCnt.GetTime() < _createMinionIdx * AnimSetting._BossExitPacMinionAppearIntervalTime)
		{
			return;
		}
		PacmanMinionCharacter minion = GameFw.CreatePacmanMinion();
		minion.MinionIndex = _createMinionIdx;
		minion.Pos = Pacman.Pos;
		_createMinionIdx++;
	}

	private void OnSerialEat()
	{
		_tgtMinion = null;
		_subState = SubState.SerialEat;
		_modeCnt.Reset(true);
	}

	private void UpdateSerialEat()
	{
		int trainNum = PlayInfo.GetBossMinionTrainNum();
		// A new target is chosen when there is none, or the current one has left kBossExit or
		// hidden its model, for example after being eaten.
		if (_tgtMinion == null || _tgtMinion.CurrState != BossState.kBossExit || !_tgtMinion.IsShowModel)
		{
			_tgtMinion = GameFw.FindEatTargetMinionTrain(0, trainNum);
			if (_tgtMinion == null)
			{
				// Asked again with -1 only when train 0 gives no target; if that also fails,
				// eating is over.
				_tgtMinion = GameFw.FindEatTargetMinionTrain(-1, trainNum);
			}
			if (_tgtMinion == null)
			{
				_subState = SubState.EatEnd;
				return;
			}
		}

		// Speeds up along the eat curve, and lands on the target without overshooting.
		float t = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)AnimSetting._BossExitPacPerfectEatBaseTime);
		// _modeCnt is reset only when SerialEat starts, not per target, so the curve runs once
		// over the whole eating phase and then stays at its end value.
		float speed = PlayInfo.GetPacmanBaseSpeed() * AnimSetting._BossExitPacEatSpeedRate * AnimSetting._BossExitPacEatSpeedRateCurve.Evaluate(t);
		Vector3 diff = _tgtMinion.Pos - Pacman.Pos;
		Pacman.Pos += diff.normalized * Mathf.Clamp(speed, 0.0f, diff.magnitude);
		// Skipped when the hero already stands on the target, where the zero vector gives no
		// facing.
		if (diff.sqrMagnitude > 0.0f)
		{
			SetModelQuat(diff.normalized, Vector3.up);
		}

		// Contact uses the ghost hit range from the tuning parameters; after eating, the next tick
		// picks a new target.
		if ((_tgtMinion.Pos - Pacman.Pos).magnitude <= PlayInfo.GetTuningParamGhost()._hitRangePacIjikeGhost)
		{
			Pacman.EatBossMinion(_tgtMinion, true);
			_tgtMinion = null;
		}
	}

	private void OnClear()
	{
		_tgtMinion = null;
		FaceBoss();
		_subState = SubState.Clear;
		_modeCnt.Reset(true);
	}

	private void FaceBoss()
	{
		BossCharacter boss = GameFw.GetBossCharacter();
		// The equal-position check avoids turning to face a zero vector.
		if (boss != null && boss.Pos != Pacman.Pos)
		{
			SetModelQuat((boss.Pos - Pacman.Pos).normalized, Vector3.up);
		}
	}
}
