/**
 *	状態クラス: トレインに加わるゴーストの走行.
 */
using UnityEngine;
using System.Collections.Generic;
using static Effect;
using PCE2;
using PCE2.Define;

/// <summary>
/// Ghost state that walks a merging ghost through the maze toward the train's merge target. On
/// reaching it, the ghost takes the target's direction and state, with sound, effect and a length
/// notice. After a timeout it switches to passing through walls.
/// </summary>
public class StateGhostMergeTrainRun : StateGhostBase
{
	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostMergeTrainRun()
	{
	}
	
	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		// 曲がり角情報のリセット
		CharaObj.ResetLastTurnInfo();
		
		CharaObj.SetModelMode2D();

		// No direction yet, so Aim chooses from the open directions on the first step.
		CharaObj.CurrDir = Direction.DIR.NOTHING;

		// モードの開始.
		_modeCnt.Reset( TimeScaleMove: true );
	}
	
	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		base.Update ();

		float speed = 1f;
		
		// 経過時間更新.
		_modeCnt.Update();
		
		// 合流先を追いかける.
		TrainObject trainObj = CharaObj.GetParentTrainObject();
		// Blows out if the train or its merge target is gone.
		if(trainObj == null)
		{
			CharaObj.StateCtrl.SetNextState( GhostState.kBlowOut );
			return;
		}

		GhostTrainCharacterBase nextGhost = trainObj.GetMergeTargetGhost();
			
		if(nextGhost == null)
		{
			CharaObj.StateCtrl.SetNextState( GhostState.kBlowOut );
			return;
		}

		// The target position is re-read every frame because the train keeps moving.
		Vector3 endPos = nextGhost.Pos;
		
		// Only moves while the freeze counter is stopped; Aim is skipped when the ghost is already
		// within one step, so it is not pushed past the target.
		if(CharaObj.FreezeCnt.IsStop() ) {		// 走っているなら.
			
			// 目標地点に近づきすぎていたら当たりすぎない為に速攻移動終了.
			if(Mathf.Abs(CharaObj.PosX - endPos.x) < speed
				&& Mathf.Abs(CharaObj.PosY - endPos.y) < speed)
			{
			}
			else
			{
				// ゴースト目標地点の近くに近づく.
				Aim( endPos, speed );
			}
		}
				
		// Arrival means both axes are closer than one step; the ghost is then snapped onto the
		// target.
		if(Mathf.Abs(CharaObj.PosX - endPos.x) < speed
			&& Mathf.Abs(CharaObj.PosY - endPos.y) < speed)
		{
			CharaObj.Pos = endPos;

			CharaObj.CurrDir = nextGhost.CurrDir;
			CharaObj.StateCtrl.SetNextState(nextGhost.StateCtrl.CurrState);
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Join, null);
			QuestController.NotifyIncrimentTrainLength();
			
			if(CharaObj.Model!=null)
			{
				Vector3 pos2 = CharaObj.Model.Model.transform.position;
				Transform pivot = CharaObj.Model.GetEffectPivot();
				if(pivot !=null)
				{
					pos2 = pivot.position;
				}
				GameFramework.Instance.EffectGenerator.CreateEffect(EffectID.GHOST_TRAIN_CONNECT, null, pos2);
			}
		}
		else if(_modeCnt.GetTime() > Tuning._eatGhostStop + 20)
		{
			// 一定時間経過したら強制的に壁抜けに切り替える.
			CharaObj.StateCtrl.SetNextState( GhostState.kMergeTrainPassWall );
		}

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
		// A zero step or a missing map leaves the ghost in place.
		if( speed == 0f ) return;
		
		MapObject mapObj = CharaObj.GetCurrentMapObj();
		if( mapObj == null ) return;
		
		// Steps over 0.49 are split recursively so the turn check runs for each piece: speed 1
		// runs as 0.49, 0.49 and 0.02.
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
		// With several open directions, SelectTurnDirection chooses one using the target; with
		// only one, that one is taken.
		if( TurnCheck.GetCanTurnDirs( out listCanDir, out listCanWalkPos, mapObj,
		                                 CharaObj.Pos, speed, CharaObj.CurrDir, MapParam.Attr.kGhostCanWalk, false, false ) )
		{
			// ほか方向にいける
			newDir = listCanDir[0];
			if(listCanDir.Count > 1)
			{
				//create dir.
				newDir = Direction.SelectTurnDirection(listCanDir, CharaObj.Pos, targetPos, CharaObj.CurrDir, CharaObj.GetOffsetMargin(), mapObj);
			}
		}
		
		listCanWalkPos.Clear();
		
		// A blocked choice keeps the current direction and sets the step to zero.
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
			// A change of direction is recorded as the last turn with the block, the progress time
			// and the previous direction; Init resets this record.
			CharaObj.SetLastTurnInfo( 
				new MapParam.TurnInfo( 		
				                      CharaObj.CurrDir, mapObj.GetBlockPos( CharaObj.Pos ), (uint)PlayInfo.GetProgressTime(), currDir ) );	
		}
	}
}
