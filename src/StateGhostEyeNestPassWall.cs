/**
 *	状態クラス: 目玉(眼)の帰巣壁抜け.
 */
using UnityEngine;
using PCE2;
using PCE2.Define;

/// <summary>
/// Eyes state that slides the eyes in a straight line, through walls, from where they are to their
/// home over a fixed tuning time, then snaps them home and enters the nest loop.
/// </summary>
public class StateGhostEyeNestPassWall : StateGhostBase
{
	private Vector3 _beginPos;

	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostEyeNestPassWall()
	{
		_modeCnt.Reset();
	}
	
	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		CharaObj.SetModelMode2D();

		// モードの開始.
		_modeCnt.Reset( TimeScaleMove: true );
		
		Vector3 endPos = CharaObj.GetHomePos();

		_beginPos = CharaObj.Pos;
		// The start X is nudged when it is already level with home, as in the nest-fly state, so
		// the path is never purely vertical.
		if(Mathf.Abs(_beginPos.x - endPos.x) <= 0.01f)
		{
			_beginPos.x += 0.03f;
		}

	}
	
	
	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		int waitTime = Tuning._eyeBackTime;

		Vector3 endPos = CharaObj.GetHomePos();
		// Progress runs from 0 to 1: with _eyeBackTime 30, tick 15 gives 15/30 = 0.5 and tick 30
		// gives 1.
		float time = (float)(_modeCnt.GetTime() % (waitTime+1))/(float)waitTime;
		Vector3 dif = endPos - _beginPos;
		Vector3 pos = _beginPos + dif*time;
		
		CharaObj.Pos = pos;
		if( _modeCnt.GetTime() >= waitTime )
		{
			// Snapped exactly onto home before the state change.
			CharaObj.Pos = endPos;
			CharaObj.StateCtrl.SetNextState( GhostState.kNestLoop );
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
}
