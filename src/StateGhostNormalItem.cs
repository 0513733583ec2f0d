/*
 * Moves an item ghost toward its target with the same sub-stepped steering as the normal state,
 * but with no stall counting, hit push, train update or state changes. The move is skipped while
 * the ghost is frozen, and the speed is zeroed when it stands on its target.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateGhostNormalItem : StateGhostBase
{
	public StateGhostNormalItem()
	{
	}

	// 初期化処理
	public override void Init()
	{
		CharaObj.ResetLastTurnInfo();

		// キャラモデルの表示方式
		CharaObj.SetModelMode2D();
		_modeCnt.Reset(true);
	}
	
	// 更新処理
	public override void Update()
	{
		// 基底クラスの更新
		base.Update();

		if( CharaObj.FreezeCnt.IsRunning() )
			return;

		Vector3 targetPos = CharaObj.UpdateTargetPos();

		float speed = CharaObj.UpdateSpeed();

		if( targetPos == CharaObj.Pos )
		{
			speed = 0.0f;
		}

		Aim( targetPos, speed );

		// Z座標は常に最後
		CharaObj.PosZ = 0.0f;
	}
	
	// ステート終了時、次のステートを設定できる最後のタイミング 
	public override void Term()
	{
	}

	/// <summary>
	/// Speeds above 0.49 run as a 0.49 step followed by the remainder, recursively.
	/// </summary>
	public void Aim( Vector3 targetPos, float speed )
	{
		if( speed == 0.0f )
		{
			return;
		}

		MapObject mapObj = CharaObj.GetCurrentMapObj();
		if( mapObj == null )
		{
			return;
		}

		if( speed > 0.49f )
		{
			Aim( targetPos, 0.49f );
			Aim( targetPos, speed - 0.49f );
			return;
		}

		Direction.DIR currDir = CharaObj.CurrDir;
		Direction.DIR nextDir = CharaObj.CurrDir;

		List<Direction.DIR> dirs;
		if( CharaObj.GetCanTurnDirs( out dirs, speed ) )
		{
			nextDir = dirs[0];
			if( dirs.Count > 1 )
			{
				nextDir = CharaObj.SelectTurnDirection( dirs, targetPos );
			}
		}

		// If the chosen direction is blocked, the ghost keeps its heading and stays put this step.
		if( !CharaObj.CheckEnableMove( nextDir ) )
		{
			nextDir = CharaObj.CurrDir;
			speed = 0.0f;
		}

		CharaObj.CurrDir = nextDir;

		// 移動
		CharaObj.Move( CharaObj.CurrDir, speed );

		// Only a change of direction records turn info.
		if( currDir != CharaObj.CurrDir )
		{
			CharaObj.SetLastTurnInfo( new MapParam.TurnInfo( CharaObj.CurrDir, mapObj.GetBlockPos( CharaObj.Pos ), ( uint )PlayInfo.GetProgressTime( true ), currDir ) );
		}
	}
}
