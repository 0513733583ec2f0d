/**
 *	状態クラス: 目玉(眼)の帰巣戦闘.
 */
using UnityEngine;
using System.Collections.Generic;
using PCE2;
using PCE2.Define;

/// <summary>
/// Eyes state that walks the maze toward the nest block, turning at junctions toward it. It moves
/// on to nest entry when it arrives, or to the wall-passing state if the map is missing or the walk
/// takes too long.
/// </summary>
public class StateGhostEyeNestRun : StateGhostBase
{
	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostEyeNestRun()
	{
		_modeCnt.Reset();
	}
	
	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		// 曲がり角情報のリセット
		CharaObj.ResetLastTurnInfo();
		
		CharaObj.SetModelMode2D();
		// No direction yet, so the first Aim chooses one from the open directions.
		CharaObj.CurrDir = Direction.DIR.NOTHING;

		// モードの開始.
		_modeCnt.Reset( TimeScaleMove: true );
	}
	
	
	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		float speed = 1f;
		
		// 巣を目指す.
		MapObject map = GameFw.GetCurrentMapObj();
		
		if(null == map) {
			CharaObj.StateCtrl.SetNextState( GhostState.kEyePassWall );
			return;
		}

		// The target is the world position of the nest block.
		Vector3 pos = map.GetPos(map.GetNestBlockPos());

		if(CharaObj.FreezeCnt.IsStop() ) {		// 走っているなら.

			// ゴースト目標地点に近づく.
			Aim( pos, speed );
		}

		
		// 一定時間経過したら強制的に壁抜けに切り替える.
		if( _modeCnt.GetTime() > Tuning._eatGhostStop + 20 ) 
		{
			// Timing out after _eatGhostStop + 20 ticks forces the wall pass, so eyes that cannot
			// reach the nest still get home.
			CharaObj.StateCtrl.SetNextState( GhostState.kEyePassWall );
			return;
		}

		// Arrival needs both axes closer than one step; the eyes are then snapped onto the block.
		if(Mathf.Abs(CharaObj.PosX - pos.x) < speed 
			&& Mathf.Abs(CharaObj.PosY - pos.y) < speed)
		{
			CharaObj.Pos = pos;
			CharaObj.StateCtrl.SetNextState( GhostState.kEyeNestEnter );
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
	
	
	//===============================================.
	//	private member.
	//===============================================.
	
	/// <summary>
	/// 目的の座標(targetPos) に速度(speed) で移動. 毎フレーム計算
	/// </summary>
	/// <param name="targetPos">Target position.</param>
	/// <param name="speed">Speed.</param>
	public void Aim( Vector3 targetPos, float speed )
	{
		// A zero step or a missing map leaves the eyes in place.
		if( speed == 0f ) return;
		
		MapObject mapObj = CharaObj.GetCurrentMapObj();
		if( mapObj == null ) return;
		
		// Large steps are split recursively so no single move exceeds 0.49 and the turn check runs
		// for each piece; speed 1 runs as 0.49, 0.49 and 0.02.
		if( speed > 0.49f ) {
			Aim( targetPos, 0.49f );
			Aim( targetPos, speed - 0.49f );
			return;
		}
		
		// 行く方向を決める
		Direction.DIR currDir = CharaObj.CurrDir;
		Direction.DIR newDir = CharaObj.CurrDir;
		List<Direction.DIR> listCanDir;
		List<MapBlockParam> listCanWalkPos;
		// When turning is possible, the first open direction is used, unless there are several, in
		// which case SelectTurnDirection picks one by the target position.
		if( TurnCheck.GetCanTurnDirs( out listCanDir, out listCanWalkPos, mapObj, 
		                                 CharaObj.Pos, speed, CharaObj.CurrDir, MapParam.Attr.kGhostCanWalk, false, false ) )
		
		{
			// ほか方向にいける.
			newDir = listCanDir[0];
			if(listCanDir.Count > 1)
			{
				//create dir.
				newDir = Direction.SelectTurnDirection(listCanDir, CharaObj.Pos, targetPos, CharaObj.CurrDir, CharaObj.GetOffsetMargin(), CharaObj.GetCurrentMapObj());
			}
		}
		
		listCanWalkPos.Clear();
		
		// If the chosen direction is blocked, the current direction is kept and the step becomes
		// zero.
		if( CharaObj.CheckEnableMove( newDir ) == false )
		{
			// 移動可能じゃないときは現在進行中の方向へ行ってみる
			newDir = CharaObj.CurrDir;
			speed = 0f;
		}
		
		CharaObj.CurrDir = newDir;

		if( CharaObj.Move( CharaObj.CurrDir, speed, false) == false ) {
			// 移動不能.
		}
		
		// 曲がった時
		if( currDir != CharaObj.CurrDir ) {
			// A change of direction is recorded with the new direction, the block, the progress
			// time and the previous direction; Init clears this record.
			CharaObj.SetLastTurnInfo( 
				new MapParam.TurnInfo( 		
				CharaObj.CurrDir, mapObj.GetBlockPos( CharaObj.Pos ), (uint)PlayInfo.GetProgressTime(), currDir ) );	
		}
	}
}
