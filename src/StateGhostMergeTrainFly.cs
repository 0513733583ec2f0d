/**
 *	状態クラス: トレインに加わるゴーストの飛翔.
 */
using UnityEngine;
using static Effect;
using PCE2;
using PCE2.Define;

/// <summary>
/// Ghost state that jumps a ghost onto the train it is joining. It flies on an arc toward a target
/// ghost that is re-read each frame, then either joins an angry train at its start position or
/// continues to the merge run state.
/// </summary>
public class StateGhostMergeTrainFly : StateGhostBase
{
	private AnimationCurve _animCurve = null;
	private Vector3 _beginPos = Vector3.zero;
	private Vector3 _endPos = Vector3.zero;
	/// <summary>
	/// Peak arc height, which also lengthens the flight time set in Init.
	/// </summary>
	private float _height = 30f;

	private float _animTime = 1f;

	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostMergeTrainFly()
	{
	}

	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		CharaObj.SetModelMode2D();
		
		// モードの開始.
		_modeCnt.Reset( TimeScaleMove: true );
		
		// 座標.
		TrainObject train =  CharaObj.GetParentTrainObject();
		if(train!=null)
		{
			GhostTrainCharacterBase tgtGhost = train.GetMergeTargetGhost();
			if(tgtGhost!=null)
			{
				_endPos = tgtGhost.Pos;
			}
		}
		
		_beginPos = CharaObj.Pos;
		
		// アニメーション設定値.
		_height = AnimSetting._MergeTrainJumpMinionHeight;
		// The flight time below is path length plus twice the height, divided by the rank-scaled
		// speed (at least 1): distance 40, height 30, speed 5 and rate 1 give 100 / 5 = 20 ticks.
		_animCurve = AnimSetting._MergeTrainJumpMinionCurve;
		
		//	アニメーション時間.
		_animTime = ((_endPos - _beginPos).magnitude + _height*2f) / Mathf.Max(1f, AnimSetting._MergeTrainJumpMinionSpeed * PlayInfo.GetPacmanBaseRankRate());
	}
	

	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		base.Update ();

		// 経過時間更新.
		_modeCnt.Update();
		
		
		// 列車が無かったら脱出.
		TrainObject trainObj = CharaObj.GetParentTrainObject();
		// Losing the train, or having no target ghost, sends the ghost to the blow-out state.
		if(trainObj == null)
		{
			CharaObj.StateCtrl.SetNextState( GhostState.kBlowOut );
			return;
		}
		
		GhostTrainCharacterBase nextGhost=null;
		// 末尾以外は前の車両を探す.
		if(trainObj!=null)
		{
			// An angry train is joined at its leader; otherwise the ghost joins at the merge
			// target.
			if(trainObj.IsAngry())
			{
				nextGhost = trainObj.GetGhostLeader();
			}
			else
			{
				nextGhost = trainObj.GetMergeTargetGhost();
			}
			if(nextGhost == null)
			{
				CharaObj.StateCtrl.SetNextState( GhostState.kBlowOut );
				return;
			}
			// The target is refreshed every frame, so the arc ends on a moving ghost.
			_endPos = nextGhost.Pos;
		}

		// 時間.
		float time = _modeCnt.GetTime();
		// アニメーションの進行度 0.0f ~ 1.0f.
		float time01 = Mathf.Clamp01( time / _animTime );
		// Z is lifted by _height times the curve value on top of the straight-line Z.
		float curveValue = _animCurve.Evaluate(time01);
		
		// 座標変化.
		float change_x = _endPos.x - _beginPos.x;
		float change_y = _endPos.y - _beginPos.y;
		float change_z = _endPos.z - _beginPos.z;
		
		CharaObj.PosX = _beginPos.x + change_x*time01;
		CharaObj.PosY = _beginPos.y + change_y*time01;
		// パラボラ軌道で登場してくれるようにする
		CharaObj.PosZ = _beginPos.z + change_z*time01 - _height*curveValue;
		
		// 時間経過.
		if(time >= _animTime)
		{
			//末尾にくっついた場合はアングリーなので先頭に移動
			if(trainObj!=null && trainObj.IsAngry() && nextGhost!=null)
			{
				// For an angry train, the joined ghost is placed at the train's angry start
				// position and takes the leader's direction and state.
				CharaObj.Pos = trainObj.GetAngryStartPos();
				CharaObj.CurrDir = nextGhost.CurrDir;
				CharaObj.StateCtrl.SetNextState(nextGhost.StateCtrl.CurrState);
				QuestController.NotifyIncrimentTrainLength();
				SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Join, null);
				if(CharaObj.Model!=null)
				{
					Vector3 pos = CharaObj.Model.Model.transform.position;
					Transform pivot = CharaObj.Model.GetEffectPivot();
					if(pivot !=null)
					{
						pos = pivot.position;
					}
					GameFramework.Instance.EffectGenerator.CreateEffect(EffectID.GHOST_TRAIN_CONNECT, null, pos);
				}
			}
			else
			{
				// 一端座標をセットしてからモードを切り替える.
				CharaObj.Pos = _endPos;
				// Non-angry merges finish on the ground by running to the target.
				CharaObj.StateCtrl.SetNextState( GhostState.kMergeTrainRun );
			}
		}
		
	}
	
	//-----------------------------------------------.
	//	状態クラス終了時の処理.
	//-----------------------------------------------.
	public override void Term()
	{
	}
}
