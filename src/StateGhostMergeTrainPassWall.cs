/**
 *	状態クラス: トレインに加わるゴーストの壁抜け.
 */
using UnityEngine;
using static Effect;
using PCE2;
using PCE2.Define;

/// <summary>
/// Ghost state that slides a merging ghost straight through walls toward the train's merge target
/// over a fixed tuning time, then joins it with sound, effect and a train length notice. Without a
/// train or a target, it blows out.
/// </summary>
public class StateGhostMergeTrainPassWall : StateGhostBase
{
	/// <summary>
	/// Protected, so derived states can reuse the start point.
	/// </summary>
	protected Vector3 _beginPos;

	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostMergeTrainPassWall()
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
		_beginPos = CharaObj.Pos;
		
	}
	
	
	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		base.Update ();


		int waitTime = Tuning._eyeBackTime;
		
		
		// 経過時間更新.
		_modeCnt.Update();
		
		
		// 列車が無かったら脱出.
		TrainObject trainObj = CharaObj.GetParentTrainObject();
		if(trainObj == null)
		{
			CharaObj.StateCtrl.SetNextState( GhostState.kBlowOut );
			return;
		}
		
		// 末尾以外は前の車両を探す.
		GhostTrainCharacterBase nextGhost = trainObj.GetMergeTargetGhost();
		if(nextGhost == null)
		{
			CharaObj.StateCtrl.SetNextState( GhostState.kBlowOut );
			return;
		}
		
		Vector3 endPos = nextGhost.Pos;
		// The target is re-read every frame, so the slide bends to follow a moving ghost; progress
		// runs from 0 to 1 over _eyeBackTime ticks.
		float time = (float)(_modeCnt.GetTime() % (waitTime+1))/(float)waitTime;
		Vector3 dif = endPos - _beginPos;
		Vector3 pos = _beginPos + dif*time;
		
		CharaObj.Pos = pos;
		
		if( _modeCnt.GetTime() >= waitTime )
		{
			// 一端座標をセットしてからモードを切り替える.
			CharaObj.Pos = endPos;
			
			CharaObj.CurrDir = nextGhost.CurrDir;
			// Taking the target's current state lets the ghost carry on with whatever the train is
			// doing.
			CharaObj.StateCtrl.SetNextState(nextGhost.StateCtrl.CurrState);
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Join, null);
			QuestController.NotifyIncrimentTrainLength();
			
			if(CharaObj.Model!=null)
			{
				// The effect is placed at the model's effect pivot when it has one, otherwise at
				// the model's position.
				Vector3 pos2 = CharaObj.Model.Model.transform.position;
				Transform pivot = CharaObj.Model.GetEffectPivot();
				if(pivot !=null)
				{
					pos2 = pivot.position;
				}
				GameFramework.Instance.EffectGenerator.CreateEffect(EffectID.GHOST_TRAIN_CONNECT, null, pos2);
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
