/**
 *	状態クラス: 目玉(眼)の巣への進入.
 */
using UnityEngine;
using PCE2;
using PCE2.Define;

/// <summary>
/// Eyes state that moves the eyes straight down into the nest and hands them to the home-position
/// state once they pass below the nest block.
/// </summary>
public class StateGhostEyeNestEnter : StateGhostBase
{
	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostEyeNestEnter()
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
			// Movement only happens while the freeze counter is stopped; the map check and the
			// transition still run while frozen.
			if(CharaObj.FreezeCnt.IsStop())
		{
				CharaObj.CurrDir = Direction.DIR.DOWN;
				CharaObj.PosY += speed*Direction.GetDirY(CharaObj.CurrDir);
		}
		MapObject map = GameFw.GetCurrentMapObj();
		if( null == map )
		{
			// Without a map there is no nest to enter, so the eyes fall back to passing through
			// walls.
			CharaObj.StateCtrl.SetNextState( GhostState.kEyePassWall );
			return;
		}

		// Switches when the eyes are more than 2 units below the Y of the nest block's position.
		if(map.GetPos(map.GetNestBlockPos()).y - (2f)  > CharaObj.PosY)
		{
			CharaObj.StateCtrl.SetNextState( GhostState.kEyeNestEnterHome );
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
