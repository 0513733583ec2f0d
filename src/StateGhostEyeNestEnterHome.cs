/**
 *	状態クラス: 目玉(眼)のホーム位置への移動.
 */
using UnityEngine;
using PCE2;
using PCE2.Define;

/// <summary>
/// Eyes state that steps the eyes toward their home position by one speed unit per axis each frame
/// and switches to the nest loop on arrival.
/// </summary>
public class StateGhostEyeNestEnterHome : StateGhostBase
{
	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostEyeNestEnterHome()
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
	}
	

	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		float speed = PlayInfo.GetGhostMedamaSpeed();
		// Measured before moving, so the arrival check below uses the distance from the start of
		// this frame.
		Vector3 disatance = CharaObj.Pos -  CharaObj.GetHomePos();
			if(CharaObj.FreezeCnt.IsStop())
			{
			// An axis within half a step is left alone, so the eyes do not jump back and forth
			// across home.
			if(Mathf.Abs(disatance.y) > speed/2f)
			{
				CharaObj.PosY -=  speed *((disatance.y > 0f)?1f:-1f);
			}
			if(Mathf.Abs(disatance.x) > speed/2f)
			{
				CharaObj.PosX -=  speed *((disatance.x > 0f)?1f:-1f);
			}
		}
		// Arrival needs both axes within one step; the position is not snapped to home.
		if(Mathf.Abs(disatance.x) <= speed && Mathf.Abs(disatance.y) <= speed)
		{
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
