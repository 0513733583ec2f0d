/*
 * Runs the in-game pause menu as a dialog. The entries are resume, hint (adventure mode with a
 * mission only), how to play, and exit. _CheckExitGame sees each click first: exit opens a yes/no
 * confirmation, and other entries pass through to _OnSelectIndex. That method opens hint or
 * how-to-play as a child mode, or ends the pause. A child mode fades in a background and hides the
 * HUD. When the child closes, the background fades out and the dialog is rebuilt at the same
 * entry. A retry prompt lets RU restart the game, and mInputWait blocks input while a flow is
 * running.
 */
using DORLABEX;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI {

    public class ModePause : ModeDLBase {

		private bool mAdventureFlg;
		private uint mPauseDialogID;
		private int mSetectItemVal;
		private bool mInputWait;
		private DLGUI mRetryGUI;

		#region override function
		protected override string PrefabPath {
			get {
				return "Common/Prefabs/ModePause";
			}
		}
		protected override string PrefabName {
			get {
				return "ModePause";
			}
		}

		protected override IEnumerator _Initialize()
		{
			yield return 0;

			// 現在のゲームモードがアドベンチャーかどうか
			mAdventureFlg = (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE);
			_ShowPauseDialog();
		}

        protected override IEnumerator _BeginScene()
        {
			mBaseGUI.GetGUI("Background").SetAlpha(0.0f);
			mBaseGUI.SetAlpha(1.0f);
			yield return 0;
        }

		protected override void _Update()
		{
			if(MonoBehaviourSingleton<DLDialog>.Instance.GetDialogVal() != 1) return;
			// RU input may also come from a ModeAging mode, if one exists.
			ModeAging inst = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeAging>();
			if(!mInputWait)
			{
				// 途中再開
				if(Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.RU) || (inst != null && inst.IsInput(HumanInput.SystemInputLabel.RU)))
				{
					// サウンド再生
					SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

					_Restart();
				}
			}
		}

		protected override IEnumerator _Terminate()
		{
			// Terminate does not finish until every dialog has closed.
			while(SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog())
			{
				yield return 0;
			}
		}
		#endregion override function

		#region private function
		private bool _CheckExitGame(int iSelectIndex)
		{
			// Ignores clicks while a confirmation, child mode or restart is in progress. Returns
			// true only for non-exit entries, letting the dialog's normal selection go ahead.
			if(mInputWait)
			{
				return false;
			}
			mInputWait = true;

			// ゲーム終了ならば
			if(iSelectIndex == mSetectItemVal-1)
			{
				// サウンド再生
				SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

				PCE2DialogParam param = new PCE2DialogParam();
				param.LayoutYesNoSelectMessage(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Dialog_PauseReset"), false, 1);
				param.OnDestroyEvent = (int iIndex) =>
				{
					// 「はい」を選択した場合
					if(iIndex == 0)
					{
						SingletonMonoBehaviour<UIUtility>.Instance.FadeOutFilter();
						ModeManager.SEventParam event_param;
						event_param = new ModeManager.SEventParam();
						event_param.type			= ModeManager.EventType.OutGame;
						event_param.outgameMessage	= OutGameMessage.GAME_END;
						SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref event_param);
						_NotifyModeGame(2);
						MonoBehaviourSingleton<DLDialog>.Instance.HiddenDialog(mPauseDialogID);
						End(false);
					}
					else
					{
						mInputWait = false;
					}
				};
				SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Indices follow the order in _ShowPauseDialog. With a mission, 1 is hint and 2 is how to
		/// play; without one, 1 is how to play. Index 0 (resume) and any unmatched index fall
		/// through to End(false).
		/// </summary>
		private void _OnSelectIndex(int iSelectIndex)
		{
			// アドベンチャーの場合
			if(mAdventureFlg)
			{
				// ヒント表示有りの場合
				if(Singleton<QuestController>.Instance.IsMission())
				{
					// ヒント表示
					if(iSelectIndex == 1)
					{
						ModeShowHint mode = _CreateMode<ModeShowHint>(iSelectIndex);
						mode.ValidBackgroundFlg = false;
						return;
					}
					// あそびかた
					else if(iSelectIndex == 2)
					{
						ModeOptionHowToPlay mode = _CreateMode<ModeOptionHowToPlay>(iSelectIndex);
						mode.DontJumpMode = true;
						return;
					}
				}
				// ヒント表示無しの場合
				else
				{
					// あそびかた
					if(iSelectIndex == 1)
					{
						ModeOptionHowToPlay mode = _CreateMode<ModeOptionHowToPlay>(iSelectIndex);
						mode.DontJumpMode = true;
						return;
					}
				}
			}
			// アドベンチャー以外の場合
			else
			{
				// あそびかた
				if(iSelectIndex == 1)
				{
					ModeOptionHowToPlay mode = _CreateMode<ModeOptionHowToPlay>(iSelectIndex);
					mode.DontJumpMode = true;
					return;
				}
			}
			End(false);
		}

		/// <summary>
		/// BeginWaitFlg holds the child until the background fade in _WaitCreateMode finishes. Once
		/// the child is deleted, its callback resets the buttons and starts _WaitDeleteMode.
		/// </summary>
		private ModeDLType _CreateMode<ModeDLType>(int iSelectIndex) where ModeDLType : ModeDLBase
		{
			DisplayGame.Controll hudCtrl = GameFramework.Instance.GetHudControll();
			if ( hudCtrl != null ){
				hudCtrl.IsShow = false;
			}

			ModeDLType mode = CreateChildMode<ModeDLType>(iMode => 
			{ 
			    mButtonDisplay.Reset();
			    StartCoroutine(_WaitDeleteMode(iSelectIndex));
			});
			mode.BeginWaitFlg = true;
			StartCoroutine(_WaitCreateMode(mode));

			return mode;
		}

		private IEnumerator _WaitCreateMode(ModeDLBase iMode)
		{
			DLGUI gui = mBaseGUI.GetGUI("Background");
			gui.AnimFade(1.0f, new DLGUI.AnimationInfoArg(0.2f, 0.0f));
			yield return StartCoroutine(gui.WaitAnim());
			// The child starts 0.3 s after creation: a 0.2 s fade plus a 0.1 s wait.
			yield return new WaitForSeconds(0.1f);
			iMode.BeginWaitFlg = false;
		}

		private IEnumerator _WaitDeleteMode(int iSelectIndex)
		{
			DisplayGame.Controll hudCtrl = GameFramework.Instance.GetHudControll();
			if ( hudCtrl != null ){
				hudCtrl.IsShow = true;
			}

			DLGUI gui = mBaseGUI.GetGUI("Background");
			gui.AnimFade(0.0f, new DLGUI.AnimationInfoArg(0.2f, 0.0f));
			yield return StartCoroutine(gui.WaitAnim());
			// Reopens the menu on the entry just used, then releases the input lock set in
			// _CheckExitGame.
			_ShowPauseDialog(iSelectIndex);
			mInputWait = false;
		}

		private void _ShowPauseDialog(int iSelectIndex = 0)
		{
			MultiLanguageTextManager manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
			// Without the text manager no dialog is shown, and mPauseDialogID keeps its previous
			// value.
			if(manager == null)return;

			PCE2DialogParam param = new PCE2DialogParam();
			param.Title					= manager.GetText("PD_TitleLabel");
			param.TitleFontPacStarFlg	= true;
			param.InitSelectIndex		= iSelectIndex;
			param.CancelAbleFlg			= true;
			param.ButtonInfo.Right		= SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_OK");
			param.ButtonInfo.Left		= SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_Back");
			param.SelectList.Add(new PCE2DialogParam.SelectInfo() { Enable = true, Text = manager.GetText("PD_ResumeGame"), IsForceNorthRiver = true });
			// アドベンチャーの場合
			if(mAdventureFlg)
			{
				// ヒント表示有りの場合
				if(Singleton<QuestController>.Instance.IsMission())
				{
					// ヒント
					param.SelectList.Add(new PCE2DialogParam.SelectInfo() { Enable = true, Text = manager.GetText("PD_Hint"), IsForceNorthRiver = true });
				}
				// あそびかた
				param.SelectList.Add(new PCE2DialogParam.SelectInfo() { Enable = true, Text = manager.GetText("PD_HowToPlay"), IsForceNorthRiver = true });
			}
			// アドベンチャー以外の場合
			else
			{
				// あそびかた
				param.SelectList.Add(new PCE2DialogParam.SelectInfo() { Enable = true, Text = manager.GetText("PD_HowToPlay"), IsForceNorthRiver = true });
			}
			param.SelectList.Add(new PCE2DialogParam.SelectInfo() { Enable = true, Text = manager.GetText("PD_ExitGame"), IsForceNorthRiver = true });
			param.OnClickSelectEvent = _CheckExitGame;
			param.OnDestroyEvent = _OnSelectIndex;
			// Stored so _CheckExitGame can find the exit entry at count-1.
			mSetectItemVal = param.SelectList.Count;
			PCE2DialogWindow window = SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
			// The retry prompt exists only when a window was returned. _End reads mRetryGUI
			// without a check.
			if(window != null)
			{
				mPauseDialogID = window.ID;
				mRetryGUI = Instantiate(mModeDef.PrefabList[0]).ToGUI();

				// text
				DLGUI text_gui = mRetryGUI.GetGUI("Text");
				text_gui.Components.Text.SetText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_Retry"));
				// Text and highlight share this setup: a fade to 0 over 0.7 s that loops endlessly
				// with a reverse flip, so both pulse.
				DLGUI.AnimationInfoArg arg = new DLGUI.AnimationInfoArg(0.7f, 0.0f, DLEasing.Type.EASING_TYPE_SINE, DLEasing.InOutType.EASING_INOUT_TYPE_IN);
				DLFadeAnimation anim = text_gui.AnimFade(0.0f, arg);
				anim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_INFINITY;
				anim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
				mRetryGUI.SetParent(window.gameObject, false);

				// highlight
				DLGUI highlight_gui = mRetryGUI.GetGUI("HighLight");
				anim = highlight_gui.AnimFade(0.0f, arg);
				anim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_INFINITY;
				anim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
			}
		}

		private void _Restart()
		{
			// Blocks further RU and menu clicks while the restart sequence runs.
			mInputWait = true;
			StartCoroutine(_End());
		}

		private IEnumerator _End()
		{
			DLGUI text_gui = mRetryGUI.GetGUI("Text");
			text_gui.DeleteAllAnim();
			text_gui.SetAlpha(1.0f);
			// Stops the pulse and shows the prompt fully. The text blinks 3 times at 0.033 s, and
			// after 0.5 s the dialog closes and a restart from 0 is sent.
			SingletonMonoBehaviour<UIUtility>.Instance.BlinkGameObject(3, 0.033f, text_gui.GameObject);

			DLGUI highlight_gui = mRetryGUI.GetGUI("HighLight");
			highlight_gui.DeleteAllAnim();
			highlight_gui.SetAlpha(1.0f);
			yield return new WaitForSeconds(0.5f);

			MonoBehaviourSingleton<DLDialog>.Instance.HiddenDialog(mPauseDialogID);
			_NotifyModeGame(0);
			End(false);
		}

		private void _NotifyModeGame(int iRestartFrom)
		{
			ModeManager.SEventParam event_param;
			event_param = new ModeManager.SEventParam();

			// リプレイ中はリスタートさせず、終了する
			if(Singleton<Property>.Instance.ReplayParam.IsReplayMode())
			{
				event_param.type			= ModeManager.EventType.DemoPlayEnd;
			}
			else
			{
				event_param.type			= ModeManager.EventType.RestartGame;
				event_param.restartFrom		= iRestartFrom;
			}

			SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref event_param);
		}
		#endregion private function
    }
}
