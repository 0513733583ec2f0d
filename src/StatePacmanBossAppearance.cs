/*
 * Moves the character through a boss intro driven by NotifyBossDemo messages. Start puts it at a
 * fixed negative Z, ApproachBoss brings it back along a curve after a delay, and WaitGame puts it
 * in 2D at its home block and waits for play. Update only dispatches on the current sub state, and
 * the counter is reset on each transition so every phase times from zero. Until the first message
 * arrives the sub state is None, and Update only advances the counter.
 */
using UnityEngine;

public class StatePacmanBossAppearance : StatePacmanBase
{
	enum SubState
	{
		None = 0,
		WaitBossAppear,		//ボスの登場演出開始を待つ
		Escape,				//逃げ状態に
		WaitGame,			//一戦が切り上がるまで待つ
		Start,
		Landing,

		Max,
	}

	// サブステート
	private SubState _subState;
	// 滞在時間
	private int _animationTime					= 0;
	// 滞在時間
	private int _animationWaitTime				= 0;
	// 高さ
	private float _animationHeight				= 0;
	// 距離
	private float _animationDistance			= 0.0f;
	// 開始座標
	private Vector3 _startPos					= Vector3.zero;
	// 目標座標
	private Vector3 _targetPos					= Vector3.zero;
	// アニメーションカーブ
	private AnimationCurve _animationCurve		= new AnimationCurve();

	public StatePacmanBossAppearance()
	{
		_modeCnt.Reset(false);
	}

	/// <summary>
	/// 初期化(1回だけ呼ばれる)
	/// </summary>
	public override void Init()
	{
		// 3Dに変更
		Pacman.SetModelMode3D();
		// モードカウンターリセット.
		_modeCnt.Reset(true);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		switch(_subState) {
		case SubState.Start:
			UpdateAppear();
			break;
		case SubState.Landing:
			UpdateLanding();
			break;
		case SubState.WaitGame:
			UpdateWaitGame();
			break;
		}
		_modeCnt.Update(1);
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Term()
	{
	}


	/// <summary>
	/// ボス演出完了待状態になっているかどうか
	/// </summary>
	public override bool IsCompleteBossDemo()
	{
		// The boss demo treats the character as ready once OnWaitGame has run.
		return _subState == SubState.WaitGame;
	}

	/**
	 * ボス演出からのイベント通知
	 */
	public override int NotifyBossDemo(PCE2.NotifyMessageBossAppear msg, int param=0)
	{
		int res = 0;
		// The combine, compress and expand messages are accepted but change nothing, and the
		// result is 0 for every message.
		switch(msg) {
		case PCE2.NotifyMessageBossAppear.Start:
			// 逃げる状態に
			OnAppear();
			break;
		case PCE2.NotifyMessageBossAppear.CombineBossMinion:
			break;
		case PCE2.NotifyMessageBossAppear.CompressBossMinion:
			break;
		case PCE2.NotifyMessageBossAppear.ExpandBoss:
			break;
		case PCE2.NotifyMessageBossAppear.ApproachBoss:
			// 降りる
			OnLanding();
			break;
		case PCE2.NotifyMessageBossAppear.WaitGame:
			// 待つ
			OnWaitGame();
			break;
		}
		return res;
	}


#region Boss father
	/// <summary>
	/// 登場開始
	/// </summary>
	private void OnAppear()
	{
		// 距離
		_animationDistance	= AnimSetting._BossAppearPacEscapeHeight*-1.5f;
		Pacman.PosZ			= _animationDistance;
		_subState = SubState.Start;
		_modeCnt.Reset();
	}

	/// <summary>
	/// 登場開始
	/// </summary>
	private void UpdateAppear()
	{
	}

	/// <summary>
	/// 着地開始
	/// </summary>
	private void OnLanding()
	{
		_startPos			= Pacman.Pos;
		_targetPos			= Pacman.Pos;
		_animationTime		= AnimSetting._BossAppearPacEscapeTime;
		_animationCurve		= AnimSetting._otherStageTransAnimCurveEnter;
		// This is the delay before descending, counted from the landing notice. For example,
		// approach 60 plus combine wait 30 minus escape start 20 gives 70 ticks; a negative sum is
		// floored to 0.
		_animationWaitTime	= Mathf.Max(0, AnimSetting._BossAppearBossApproachTime + AnimSetting._BossAppearBossCombineExpansionWaitTime - AnimSetting._BossAppearPacEscapeStartTime);
		_subState = SubState.Landing;
		_modeCnt.Reset();
	}
	/// <summary>
	/// 着地
	/// </summary>
	private void UpdateLanding()
	{
		// Before the delay ends the numerator is negative and clamps to 0, so the character holds
		// at the curve's starting value.
		float time = Mathf.Clamp01((float)(_modeCnt.GetTime()-_animationWaitTime)/(float)_animationTime);

		Pacman.PosZ = _animationDistance * _animationCurve.Evaluate(time);

		//着地完了
		if(time >= 1.0f) {
			//2Dモードに変更
			if(Pacman.Model != null && Pacman.Model.Mode == PCE2.CharacterModel.CharaMode.Mode3D) {
				Pacman.SetModelMode2D();
			}
		}
	}

	/// <summary>
	/// 準待機開始
	/// ボス直前まで待つ状態に
	/// </summary>
	private void OnWaitGame()
	{
		//2Dモードに変更
		Pacman.SetModelMode2D();

		//初期座標に戻す
		MapObject map = GameFw.GetCurrentMapObj();
		if(map != null) {
			Pacman.Pos = map.GetPos(map.GetPacmanHomeBlockPos());
		}

		_subState = SubState.WaitGame;
		_modeCnt.Reset();
	}


	/// <summary>
	/// 準
	/// </summary>
	private void UpdateWaitGame()
	{
		// The state is left only once the game framework reports that play has begun.
		if(GameFw.IsPlaying()) {
			Pacman.StateCtrl.SetNextState(PCE2.PacmanState.kNormal);
			return;
		}
	}
#endregion
}
