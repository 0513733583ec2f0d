/*
 * Holds a ghost at its start before play begins: Init puts it at home, marks the start as its nest
 * cause, and lowers it in Z when a boss demo will play. Each Update reapplies the 2D visible model
 * if the model was rebuilt, sets the facing and nudges Z. When play starts, train characters go to
 * the nest loop and others go to the normal state. Term puts Z back to the stored rest value.
 */
using UnityEngine;
using PCE2;
using PCE2.Define;

//--------------------------------------------------------------------------------.
/// <summary>
/// ゲーム開始時
/// </summary>
//--------------------------------------------------------------------------------.
public class StateGhostGameWait : StateGhostBase
{
	/// <summary>
	/// Set while the model is null, so the model setup is redone once when a model appears again.
	/// </summary>
	private bool _modelChange;
	private float _defPosZ;

	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostGameWait()
	{
		_modeCnt.Reset();
	}
	
	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		_modeCnt.Reset( TimeScaleMove: true );
		if(TrainCharaObj!=null)
		{
			TrainCharaObj.Pos = CharaObj.GetHomePos();
		}
		CharaObj.SetCauseOfNest( GhostCharacterBase.CauseNest.kStart );
		
		_defPosZ = 0f;
		
		GameTuningParamCource cource = PlayInfo.GetTuningParamCource();
		//if event gimmick and the boss in the stage. and not skip demo.
		if(cource!=null && cource.IsBossAppear() && !cource.IsSkipBossDemo(false) && !PlayInfo.BossDemoSkip )
		{
			// 下げる.
			_defPosZ = AnimSetting._BossAppearPacEscapeHeight *-1.5f;
			
			// The rest Z becomes -1.5 times the boss-appear escape height when a boss demo will
			// play unskipped; otherwise it stays 0.
			CharaObj.PosZ = _defPosZ;
		}
		CharaObj.SetModelMode2D();
		CharaObj.SetModelMode( PCE2.CharacterModel.CharaMode.ModeVisible );
	}

	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		if(CharaObj.Model == null)
		{
			_modelChange = true;
		}
		else if(_modelChange)
		{
			CharaObj.SetModelMode2D();
			CharaObj.SetModelMode( PCE2.CharacterModel.CharaMode.ModeVisible );
			
			GhostModel model = CharaObj.Model;
			if( model != null )
			{
				model.SetState( PCE2.GhostModel.ModelState.Normal );
			}
			
			_modelChange = false;
		}
		if(Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPacManiaSkin())
		{
			CharaObj.CurrDir = Direction.DIR.DOWN;
		}else
		{
			CharaObj.CurrDir = Direction.DIR.NOTHING;
		}

		// Z creeps down by 0.0001 a frame and the check below snaps it back: from 0 it reaches
		// -0.0011 after 11 frames and resets to 0.
		CharaObj.PosZ -= 0.0001f;
		
		// 下まで下がりきったら終了.
		if(CharaObj.PosZ < _defPosZ - 0.001f)
		{
			CharaObj.PosZ = _defPosZ;
		}

		// The counter only advances while waiting; once play starts, train characters go to the
		// nest loop instead of the normal state.
		if( GameFw.IsPlaying() )
		{
			if(TrainCharaObj != null)
			{
				TrainCharaObj.StateCtrl.SetNextState( GhostState.kNestLoop );
			}
			else
			{
				CharaObj.StateCtrl.SetNextState( GhostState.kNormal );
			}
		}
		else
		{
			// 経過時間更新.
			_modeCnt.Update();
		}
	}
	
	//-----------------------------------------------.
	//	状態クラス終了時の処理.
	//-----------------------------------------------.
	public override void Term()
	{
		// Restores the rest Z that the per-frame nudge moves off.
		CharaObj.PosZ = _defPosZ;
	}
	
	//-----------------------------------------------.
	//	トレインのキャラクター.
	//-----------------------------------------------.
	public GhostTrainCharacterBase TrainCharaObj
	{
		get
		{
			// Null when the controller's character is not a train character; Init and Update test
			// for that case.
			return ((GhostStateController)_parentController).GetCharacter() as GhostTrainCharacterBase;
		}
	}
	
}
