/*
 * Runs a score-attack skin settings screen. It finds a SkinSettingSystem in the mode's prefab,
 * maps up and down to category moves and left and right to index moves, and lets the player start,
 * cancel, watch a demo or watch a replay. Initialization takes a replay record from Property or
 * from the score board's static record, and maps the demo and replay buttons only when such a
 * record exists. Each exit handler records its choice in mSettingAction or mDemoFlg and calls End,
 * and _Terminate sends that choice to ModeManager as a SettingAction event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORLABEX;

namespace UI
{

    public class ModeScoreAttackSetting : ModeDLBase
    {
		private SkinSettingSystem mSkinSettingSystem				= null;
		private ReplayRecord mReplayRecord							= null;
		
		/// <summary>
		/// Exit choice sent as settingAction in _Terminate: 0 is start, 2 is replay, -1 is cancel.
		/// The value -1 also switches off the GAME_TOP camera.
		/// </summary>
		private int		    mSettingAction							= 0;
		/// <summary>
		/// Set only by _Demo. When true, _Terminate sends settingAction 0 and marks the replay mode
		/// as SA_DEMO instead of using mSettingAction.
		/// </summary>
		private bool		mDemoFlg								= false;
		
		/// <summary>
		/// Button positions dimmed while the skin system is loading. The list is filled in
		/// _BeginScene, and the loading callback reads it each time it fires.
		/// </summary>
		private List<ButtonDisplayPosition> mGrayscalerPositionList = new List<ButtonDisplayPosition>();

	    protected override String PrefabName{ get{ return "ModeScoreAttackSetting"; } }
	    protected override String PrefabPath{ get{ return "Score/Setting/Prefabs/ModeScoreAttackSetting"; } }

	    // コンストラクタ.
		public ModeScoreAttackSetting() {}

		// 初期化処理.
		protected override IEnumerator _Initialize()
		{
			yield return 0;

			int course_id = 10101;
			course_id = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();

			// Property's stored record takes priority and the score board's static record is the
			// fallback. With neither, mReplayRecord stays null and no replay input is mapped.
			if(Singleton<Property>.Instance.CheckReplayRecord() == true)
			{
				mReplayRecord = Singleton<Property>.Instance.GetReplayRecord(Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId());
			}
			else if(ModeScoreBoard.msReplayRecord != null)
			{
				mReplayRecord = ModeScoreBoard.msReplayRecord;
			}

			GameObject system_obj = mBaseObject.FindObject("SkinSettingSystem");
			mSkinSettingSystem = system_obj.GetComponent<SkinSettingSystem>();
			mSkinSettingSystem.Initialize(course_id, mModeDef.MaterialList[0]);

			// On true, each listed position is greyed at 0.3. On false, each is restored, so the
			// same list must cover both calls.
			mSkinSettingSystem.OnChangeLoadingEvent = (bool iLoading)=>{
				if(iLoading == true){
					mGrayscalerPositionList.ForEach( (ButtonDisplayPosition iPosition)=>{ mButtonDisplay.GrayscaleText(iPosition, 0.3f); });
				}else{
					mGrayscalerPositionList.ForEach( (ButtonDisplayPosition iPosition)=>{ mButtonDisplay.ResetGrayscaleText(iPosition); });
				}
			};

			// 上
			mRepeatInputProcMap.Add(
				HumanInput.SystemInputLabel.UP,
				()=>{ mSkinSettingSystem.MoveCategory(true); }
			);

			// 下
			mRepeatInputProcMap.Add(
				HumanInput.SystemInputLabel.DOWN,
				()=>{ mSkinSettingSystem.MoveCategory(false); }
			);

			// 左
			mRepeatInputProcMap.Add(
				HumanInput.SystemInputLabel.LEFT,
				()=>{ mSkinSettingSystem.MoveCategoryIndex(true); }
			);

			// 右
			mRepeatInputProcMap.Add(
				HumanInput.SystemInputLabel.RIGHT,
				()=>{ mSkinSettingSystem.MoveCategoryIndex(false); }
			);

			// OKボタン
			mRepeatInputProcMap.Add(
				HumanInput.SystemInputLabel.OK,
				()=>{ _GameStart(); }
			);

			// CANCELボタン
			mRepeatInputProcMap.Add(
				HumanInput.SystemInputLabel.CANCEL,
				()=>{ _CancelMode(); }
			);

			// 右中央ボタン
			if(Singleton<Property>.Instance.CheckDemoRecord() == true)
			{
				// The demo input exists only when a demo record exists. Otherwise
				// RightCenterButton is emptied so that no label is shown.
				mRepeatInputProcMap.Add(
					HumanInput.SystemInputLabel.RL,
					()=>{ _Demo(); }
				);
			}
			else
			{
				// 表示を出さない
				mModeDef.RightCenterButton = String.Empty;
			}

			// 右上ボタン
			if(mReplayRecord != null)
			{
				mRepeatInputProcMap.Add(
					HumanInput.SystemInputLabel.RU,
					()=>{ _Replay(); }
				);
			}

			SingletonMonoBehaviour<UIUtility>.Instance.SetShowWait(false);
		}

		// モード開始.
		protected override IEnumerator _BeginScene()
		{
			// ゲーム画面を消す
			GameObject canvas_game = GameObject.Find("CanvasGame(Clone)");
			// If the game canvas is absent, the fade is skipped. Otherwise it drops to alpha 0 and
			// fades to 1 over 0.4.
			if(canvas_game != null)
			{
				DLGUI gui = Extensions.ToGUI(canvas_game);
				gui.SetAlpha(0f);
				gui.AnimFade(1f, new DLGUI.AnimationInfoArg(0.4f, 0f));
			}

			SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.GAME_TOP, true);

			mGrayscalerPositionList.Add(ButtonDisplayPosition.BOTTOM_LEFT);			// Cancel
			mGrayscalerPositionList.Add(ButtonDisplayPosition.BOTTOM_LEFT_CENTER);	// Ok

			if(Singleton<Property>.Instance.CheckDemoRecord() == true)
			{
				mGrayscalerPositionList.Add(ButtonDisplayPosition.BOTTOM_RIGHT_CENTER);	// Demo
			}

			// Without a replay, BOTTOM_RIGHT is greyed once and left out of the list, so it stays
			// grey after loading ends.
			if(mReplayRecord == null)
			{
				mButtonDisplay.GrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT, 0.3f);
			}
			else
			{
				mGrayscalerPositionList.Add(ButtonDisplayPosition.BOTTOM_RIGHT);		// Replay
			}

			yield return 0;

			yield return StartCoroutine(_FadeInFilter(0.4f));

			mBaseGUI.SetAlpha(1f);
		}

		// モード終了.
		protected override IEnumerator _EndScene()
		{
			yield return 0;

			mButtonDisplay.Reset();
		}

		// 終了処理.
		protected override IEnumerator _Terminate()
		{
			// Only the cancel path turns the GAME_TOP camera off, because that path leaves for the
			// mode list.
			if (mSettingAction == -1)
			{
				SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.GAME_TOP, false);
			}

			ModeManager.SEventParam param = new ModeManager.SEventParam();
			if(mDemoFlg == true)
			{
				Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.SA_DEMO;
				param.type = ModeManager.EventType.SettingAction;
				param.settingAction = 0;
			}
			else
			{
				param.type = ModeManager.EventType.SettingAction;
				param.settingAction = mSettingAction;
			}

			// The event is sent before the final yield, so ModeManager receives the choice while
			// this mode is still terminating.
			SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref param);
			
			yield return 0;
		}


		// ゲーム開始.
		void _GameStart()
		{
			//SE鳴らす.
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			// OK on any category other than 0 first jumps back to category 0, with MuteFlg set
			// around the change. For example, on category 2 the first OK moves to 0 and the next
			// OK starts the game.
			if(mSkinSettingSystem.GetSelectCategoryIndex() != 0)
			{
				mSkinSettingSystem.MuteFlg = true;
				mSkinSettingSystem.ChangeCategory(0);
				mSkinSettingSystem.MuteFlg = false;
			}
			else
			{
				// A start is ignored while loading, and no decide animation plays.
				if(mSkinSettingSystem.IsLoading == true)
				{
					return;
				}

				mSkinSettingSystem.PlayFrameDecideAnimation();
				
				mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT_CENTER);

				mSettingAction = 0;
				End(false);
			}
		}

		// デモ
		void _Demo()
		{
			// The demo, replay and cancel handlers all ignore input while loading, so no exit
			// happens mid-load.
			if(mSkinSettingSystem.IsLoading == true)
			{
				return;
			}

			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT_CENTER);
			
			mDemoFlg = true;
			End(false);
		}

		// リプレイ
		void _Replay()
		{
			if(mSkinSettingSystem.IsLoading == true)
			{
				return;
			}

			//SE鳴らす.
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT);

			mSettingAction = 2;
			End(false);
		}

		// モード一覧に戻る
		void _CancelMode()
		{
			if(mSkinSettingSystem.IsLoading == true)
			{
				return;
			}

			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);

			// SE鳴らす.
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);

			mSettingAction = -1;
			// Only the cancel exit sets the fade-out flag before End.
			mFadeOutFlg = true;		//モード一覧に戻る場合はフェードあり

			End(false);
		}
	}

} // namespace UI
