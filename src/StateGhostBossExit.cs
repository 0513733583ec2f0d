/**
 *	状態クラス: ゴーストの退場.
 */
using UnityEngine;
using static Effect;
using PCE2;
using PCE2.Define;

/// <summary>
/// Ghost state that does nothing until the boss demo sends its start message, then lifts the ghost
/// away along Z by a curve and requests its deletion once the configured time has passed.
/// </summary>
public class StateGhostBossExit : StateGhostBase
{
	/// <summary>
	/// Stays None until OnFlyOut switches it to Flayout, so until then Update only ticks the
	/// counter.
	/// </summary>
	private SubState _subState = SubState.None;
	private float _flyTime = 0f;
	private AnimationCurve _flyAnimCurve = null;
	private Vector3 _flyBeginPos = new Vector3();
	private Vector3 _flyEndPos = new Vector3();
	private float _flyHeight = 150f;
	

	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostBossExit()
	{
		_modeCnt.Reset();
	}

	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		CharaObj.SetModelMode3D();

		// モードの開始.
		_modeCnt.Reset( TimeScaleMove: true );		
	}
	

	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		// Only Flayout has work here; in None the switch does nothing and just the counter
		// advances.
		switch( _subState )
		{
			case SubState.Flayout:
				UpdateFlyOut();
				break;
		}
		// 経過時間更新.
		_modeCnt.Update();
	}

	//-----------------------------------------------.
	//	状態クラス終了時の処理.
	//-----------------------------------------------.
	public override void Term()
	{
	}

	//-----------------------------------------------.
	//	ボス側からメッセージを受信.
	//-----------------------------------------------.
	public override int NotifyBossDemo( NotifyMessageBossExit msg, int param = 0 )
	{
		// Always returned as 0, since no message case changes it.
		int result = 0;

		// The loop body runs once and leaves through the break after the switch.
		for(;;)
		{
			switch( msg )
			{
				// Only the start message acts in this state; the other messages are accepted and
				// ignored.
				case NotifyMessageBossExit.Start:
					OnFlyOut();break;
				case NotifyMessageBossExit.AppearPacmanMinion:
					break;
				case NotifyMessageBossExit.SeparateBossMinion:
					break;
				case NotifyMessageBossExit.SerialEat:
					break;
				case NotifyMessageBossExit.FlyAwayBoss:
					break;
				case NotifyMessageBossExit.WaitResultUI:
					break;
				case NotifyMessageBossExit.WaitEnd:
					break;
				case NotifyMessageBossExit.SkipDemo:
					break;
			}
			break;
		}
		return result;
	}


	//===============================================.
	//	private member.
	//===============================================.
	private enum SubState
	{
		None=0,
		Flayout,
		Max,
	}

	// 飛んでいく開始.
	private void OnFlyOut()
	{
		AnimationSettingParam param =  SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
		
		// Height, duration and curve come from the shared animation settings, so this state has no
		// tuning of its own.
		_flyHeight = param._otherStageTransRevAnimHeightExit;
		_flyTime = param._otherStageTransRevAnimTimeExitMax;
		_flyAnimCurve = param._otherStageTransRevAnimCurveExit;
		
		// 開始時の位置.
		_flyBeginPos = CharaObj.Pos;
		// Vector3.back is (0,0,-1), so the end point differs from the start only in Z, and the X
		// and Y changes in UpdateFlyOut are therefore zero.
		_flyEndPos = CharaObj.Pos + Vector3.back*_flyHeight;
		
		_subState = SubState.Flayout;
		// Restarts the counter so that UpdateFlyOut measures time from the start message, not from
		// Init.
		_modeCnt.Reset( TimeScaleMove: true );
	}
	
	// 飛んでいき中.
	private void UpdateFlyOut()
	{
		// Once the time is reached the ghost is asked to delete itself, and this repeats on each
		// later frame until it is removed.
		if(_modeCnt.GetTime() >= _flyTime)
		{
			CharaObj.RequestDelete();
		}
		else
		{
			// 0.0f ~ 1.0f.
			float time = Mathf.Clamp01( _modeCnt.GetTime() / _flyTime );
			float curveValue = _flyAnimCurve.Evaluate(time);
			
			float changeX =(_flyEndPos.x - _flyBeginPos.x);
			float changeY =(_flyEndPos.y - _flyBeginPos.y);
			// Z uses _flyHeight rather than the end point: with height 150 and a curve value of
			// 0.5, the ghost sits 75 units toward negative Z from its start.
			float changeZ = _flyHeight;

			Vector3 posMove = new Vector3(changeX * time, changeY * time, -changeZ * curveValue);

			CharaObj.Pos = _flyBeginPos + posMove;
		}
	}
}
