/*
 * Drives a ghost's normal maze movement. Each unfrozen frame it saves the old position, gets a
 * target and a speed, then either applies a hit push (train heads only) or steers toward the
 * target. Steering uses Aim, or AimForceKill when force kill is active. Frames where steering
 * stalls are counted, and the state switches to kFindRoad on a non-walkable or nest block, or
 * after three stalled frames in a row. It then updates the train from the saved position, lets an
 * ijike stray ghost merge into a train, and zeroes Z.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateGhostNormal : StateGhostBase
{
	/// <summary>
	/// Consecutive frames where steering reported a stall; reset by any free move or hit push.
	/// </summary>
	public int _immobileCnt;

	public StateGhostNormal()
	{
	}

	// 初期化処理
	public override void Init()
	{
		CharaObj.ResetLastTurnInfo();
		CharaObj.ResetOldPos();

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

		// 電車戦
		CharaObj.SetOldPos( CharaObj.Pos );

		Vector3 targetPos = CharaObj.UpdateTargetPos();

		// 速度の更新
		CharaObj.UpdateSpeed();

		// Speed is zeroed when the ghost already stands on its target, so Aim returns at once and
		// counts it as a stall.
		if( targetPos == CharaObj.Pos )
		{
			CharaObj.Speed = 0.0f;
		}

		if( CharaObj.IsTrainHead() && CharaObj.Hit.Update() )
		{
			CharaObj.HitMove( CharaObj.Hit._Speed );
			_immobileCnt = 0;
		}
		else
		{
			if( PlayInfo.IsForceKill() ? AimForceKill( targetPos, CharaObj.Speed ) : Aim( targetPos, CharaObj.Speed ) )
			{
				++_immobileCnt;
			}
			else
			{
				_immobileCnt = 0;
			}

			// The hit state is reset whenever no hit push was applied this frame.
			CharaObj.Hit.Reset();
		}

		MapObject mapObj = GameFw.GetCurrentMapObj();
		if( mapObj != null )
		{
			MapBlockParam blockParam = mapObj.GetBlockParam( CharaObj.Pos );
			// A value above 2 means a third stalled frame in a row.
			if( !blockParam.CheckAttr( MapParam.Attr.kGhostCanWalk, CharaObj.CurrDir ) || blockParam.CheckAttr( MapParam.Attr.kGhostNest, CharaObj.CurrDir ) || _immobileCnt > 2 )
			{
				CharaObj.StateCtrl.SetNextState( PCE2.GhostState.kFindRoad );
			}
		}

		// 電車戦
		CharaObj.UpdateTrain( CharaObj.GetOldPos() );

		// 放浪オバケの更新
		UpdateStrayGhost();

		// Z座標は常に最後
		CharaObj.PosZ = 0.0f;
	}

	// ステート終了時、次のステートを設定できる最後のタイミング 
	public override void Term()
	{
		CharaObj.ResetOldPos();
	}


	// 放浪オバケの更新
	private void UpdateStrayGhost()
	{
		if( CharaObj.GetObjType() != PCE2.Define.ObjType.Stray ) return;

		if( CharaObj.IsIjike() )
		{
			GhostStrayCharacter obj = CharaObj as GhostStrayCharacter;
			if( obj != null )
			{
				obj.MergeTrain();
			}
		}
	}

	/// <summary>
	/// Returns true when no real move happened: zero speed, no map, or a non-zero move that failed
	/// while no turn direction was offered.
	/// </summary>
	public bool Aim( Vector3 targetPos, float speed )
	{
		bool bCoursePredicted = false;
		if( speed == 0.0f )
		{
			return true;
		}

		MapObject mapObj = CharaObj.GetCurrentMapObj();
		if( mapObj == null )
		{
			return true;
		}

		// Large speeds are split so each Move covers at most 0.49: speed 1.2 runs as 0.49, then
		// 0.71, which splits again into 0.49 and 0.22. The stall results are ORed.
		if( speed > 0.49f )
		{
			bCoursePredicted |= Aim( targetPos, 0.49f );
			bCoursePredicted |= Aim( targetPos, speed - 0.49f );
			return bCoursePredicted;
		}

		GhostTrainCharacterBase gtchara = CharaObj as GhostTrainCharacterBase;
		// A culled train model jumps straight to its target and never counts as a stall.
		if( gtchara != null && gtchara.IsCullModel( false ) )
		{
			CharaObj.Pos = targetPos;
			return false;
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

		// A blocked direction keeps the current heading with zero speed. The failed Move then does
		// not count as a stall.
		if( !CharaObj.CheckEnableMove( nextDir ) )
		{
			nextDir = CharaObj.CurrDir;
			speed = 0.0f;
		}

		CharaObj.CurrDir = nextDir;

		// 移動
		if( !CharaObj.Move( CharaObj.CurrDir, speed ) && speed != 0.0f && dirs.Count <= 0 )
		{
			bCoursePredicted = true;
		}

		// A turn is recorded with its new direction, block, progress time and previous direction.
		if( currDir != CharaObj.CurrDir )
		{
			CharaObj.SetLastTurnInfo( new MapParam.TurnInfo( CharaObj.CurrDir, mapObj.GetBlockPos( CharaObj.Pos ), ( uint )PlayInfo.GetProgressTime( true ), currDir ));
		}

		return bCoursePredicted;
	}


	/// <summary>
	/// Same as Aim, but it offers turns from Pac-Man's walkable attribute and picks the turn with
	/// the shortest road distance to the target.
	/// </summary>
	public bool AimForceKill( Vector3 targetPos, float speed )
	{
		bool bCoursePredicted = false;
		if( speed == 0.0f )
		{
			return true;
		}

		MapObject mapObj = CharaObj.GetCurrentMapObj();
		if( mapObj == null )
		{
			return true;
		}

		if( speed > 0.49f )
		{
			bCoursePredicted |= AimForceKill( targetPos, 0.49f );
			bCoursePredicted |= AimForceKill( targetPos, speed - 0.49f );
			return bCoursePredicted;
		}

		Direction.DIR currDir = CharaObj.CurrDir;
		Direction.DIR nextDir = CharaObj.CurrDir;
		List<Direction.DIR> dirs;
		List<MapBlockParam> blocks;
		if( TurnCheck.GetCanTurnDirs( out dirs, out blocks, mapObj, CharaObj.Pos, speed, CharaObj.CurrDir, MapParam.Attr.kPacmanCanWalk, false, CharaObj.LastTurn, 4, false) )
		{
			nextDir = dirs[0];
			if( dirs.Count > 1 )
			{
				Vector2 tgtBlock = mapObj.GetBlockPos( targetPos );
				// Large sentinel that is also passed as the search bound, so each later search is
				// capped by the best distance found so far. Distances 7 and 4 pick the turn with
				// 4.
				int min = 1073741823;
				foreach( Direction.DIR d in dirs )
				{
					int dist = mapObj.GetRoadDistance( mapObj.GetBlockPos( CharaObj.Pos ),
									                   tgtBlock,
									                   min,
									                   d );
					if( dist != -1 && dist < min )
					{
						nextDir = d;
						min = dist;
					}
				}
				// No route was found for any direction, so the choice falls back to a geometric
				// selection.
				if( min >= 1073741823 )
				{
					nextDir = Direction.SelectTurnDirection( dirs, CharaObj.Pos, targetPos, CharaObj.CurrDir, CharaObj.GetOffsetMargin(), CharaObj.GetCurrentMapObj() );
				}
			}
		}
		blocks.Clear();

		if( !CharaObj.CheckEnableMove( nextDir ) )
		{
			nextDir = CharaObj.CurrDir;
			speed = 0.0f;
		}

		CharaObj.CurrDir = nextDir;

		// 移動
		if( !CharaObj.Move( CharaObj.CurrDir, speed ) && speed != 0.0f && dirs.Count <= 0 )
		{
			bCoursePredicted = true;
		}

		if( currDir != CharaObj.CurrDir )
		{
			CharaObj.SetLastTurnInfo( new MapParam.TurnInfo( CharaObj.CurrDir, mapObj.GetBlockPos( CharaObj.Pos ), ( uint )PlayInfo.GetProgressTime( true ), currDir ));
		}

		return bCoursePredicted;
	}
}
