/*
 * Builds and runs a dialog from Parameter, which must be set before _Appear runs. Once a
 * ModeDialog mode is active, it lays out the title, message and up to four choices, sizes the
 * window and fills the button hint bar. While the window is foreground, each frame turns OK,
 * CANCEL, UP and DOWN from system input or a ModeAging mode into a decide, a cancel or a cursor
 * move. Deciding or cancelling hides the window, and after the fade-out OnDestroyEvent receives
 * the chosen index, or -1 if nothing was decided.
 */
using DORLABEX;
using static Pce2Input;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class PCE2DialogWindow : DLDialogWindowBase
    {
		[HideInInspector]
		public PCE2DialogParam Parameter;
		/// <summary>
		/// Material used to gray out disabled choices.
		/// </summary>
		public Material GrayscaleMateral;

		private SelectMenu mSelectMenu;
		/// <summary>
		/// Set while the initial selection is applied, so that change does not play the cursor
		/// sound.
		/// </summary>
		private bool mMuteSE = false;
		/// <summary>
		/// True only after _Decide succeeds; otherwise _Disappear reports -1.
		/// </summary>
		private bool mDecideFlg = false;
		/// <summary>
		/// Foreground state at the last check, which _Update compares with the current state.
		/// </summary>
		private bool mActiveFlg = false;
		private DLGUI mFrameGUI;
		/// <summary>
		/// The frame's Y for each choice, by index; empty when there are no choices, which turns
		/// off cursor input and the decide checks.
		/// </summary>
		private List<float> mFramePositionList = new List<float>();

        protected override IEnumerator _Appear()
        {
            DLGUI gui = this.GetGUI();
            gui.SetAlpha(0.0f);

            ModeDialog mode = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeDialog>();
            if (mode == null)
            {
                mode = SingletonMonoBehaviour<ModeManager>.Instance.CreateDialog();
            }
            else if (mode.IsEnd())
            {
                do { yield return 0; } while (SingletonMonoBehaviour<ModeManager>.Instance.IsExistMode<ModeDialog>());
                mode = SingletonMonoBehaviour<ModeManager>.Instance.CreateDialog();
            }
            while (!mode.IsModeActive()) yield return 0;

            // The layout runs before the fade-in, while the window is still transparent.
            _InitializeWindow();

            _InitializeButtonDisplay();

            ModeDialog mode_dialog = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeDialog>();
            if (mode_dialog == null)
            {
                Debug.LogError("ModeDialog Failure");
            }

            while (!mode_dialog.IsModeActive()) yield return 0;

			{
				DLGUI background = this.GetGUI("Background");
				if (background.IsValid)
				{
					background.Active = MonoBehaviourSingleton<DLDialog>.Instance.GetDialogVal() > 1;	// 現状IDアサイン順に重ねているので、本ダイアログが初期値＝ID1ならアサインが一つでもあるとみなしている。
				}
			}

			// アクティブダイアログの確認
			DLDialogWindowBase foreground_dialog = MonoBehaviourSingleton<DLDialog>.Instance.GetForegroundDialog();
			// When there is no foreground dialog, this window counts as active.
			mActiveFlg = foreground_dialog == null ? true : foreground_dialog.ID == ID;

			// アニメーション
			gui.AnimFade(1f, new DLGUI.AnimationInfoArg(0.15f));
			yield return StartCoroutine(gui.WaitAnim());
        }

		/// <summary>
		/// Gaining foreground only restores this window's button hints. Input is read only on
		/// frames with no change, with OK taking priority over CANCEL and CANCEL over cursor moves,
		/// so at most one action runs per frame.
		/// </summary>
		protected override void _Update()
		{
			bool is_active = MonoBehaviourSingleton<DLDialog>.Instance.GetForegroundDialog().ID == ID;
			if (mActiveFlg != is_active)
			{
				mActiveFlg = is_active;

				// アクティブ状態がかわった
				if (is_active)
				{
					// ボタン表示を切り替える
					_InitializeButtonDisplay();
				}
			}
			else if (mActiveFlg)
			{
				// When a ModeAging mode exists, it can supply the same inputs as the player.
				ModeAging modeAging = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeAging>();

				// 入力を取得
				if (Pce2Input.SystemInput.IsRepeat(HumanInput.SystemInputLabel.OK) || (modeAging != null && modeAging.IsInput(HumanInput.SystemInputLabel.OK)))
				{
					_Decide();
				}
				else if (Pce2Input.SystemInput.IsRepeat(HumanInput.SystemInputLabel.CANCEL) || (modeAging != null && modeAging.IsInput(HumanInput.SystemInputLabel.CANCEL)))
				{
					_Cancel();
				}
				else if (mFramePositionList.Count > 0)
				{
					if (Pce2Input.SystemInput.IsRepeat(HumanInput.SystemInputLabel.UP) || (modeAging != null && modeAging.IsInput(HumanInput.SystemInputLabel.UP)))
					{
						mSelectMenu.Prev();
					}
					else if (Pce2Input.SystemInput.IsRepeat(HumanInput.SystemInputLabel.DOWN) || (modeAging != null && modeAging.IsInput(HumanInput.SystemInputLabel.DOWN)))
					{
						mSelectMenu.Next();
					}
				}
			}
		}

        protected override IEnumerator _Disappear()
        {
			ButtonDisplay button_display = GameObject.Find("DialogCanvas/ButtonDisplayGroup").GetComponent<ButtonDisplay>();
			// Waits for the hint bar's decide effect to finish before fading out.
			yield return StartCoroutine(button_display.WaitDecide());

            DLGUI gui = this.GetGUI();
            gui.AnimFade(0.0f, new DLGUI.AnimationInfoArg(0.15f));
            yield return StartCoroutine(gui.WaitAnim());

			if (Parameter.OnDestroyEvent != null)
			{
				// Reports the selected index only after a successful decide; a cancel or a dialog
				// with no choices gives -1.
				Parameter.OnDestroyEvent(mSelectMenu != null && mDecideFlg ? mSelectMenu.SelectIndex : -1);
			}
		}

		private void _InitializeWindow()
		{
			DLGUI window_gui = this.GetGUI("Window");

			// 一度けた大きくしておき、後で整形する
			window_gui.SetSize(new Vector2(1000f, 1000f));
		
			DLGUI client_gui = window_gui.GetGUI("ClientGroup");
			float window_height = 0f;
			// Starting from MinWindowWidth makes it a lower bound on the final width.
			float window_width = Parameter.MinWindowWidth;

			{
				DLGUI title_gui = client_gui.GetGUI("Title");
				title_gui.Active = string.IsNullOrEmpty(Parameter.Title) == false;
				if (title_gui.Active)
				{
					// Measures with the same text object that later shows the title.
					Text font = title_gui.GetGUI(Parameter.TitleFontPacStarFlg ? "PacStarText" : "MainText").Components.Text;
					Vector2 text_size = font.GetPreferredSize(Parameter.Title);

					title_gui.SetHeight(text_size.y);

					window_height += text_size.y;
					window_width = Mathf.Max(window_width, text_size.x);
				}
			}

			float first_text_height = 0f;
			int select_num = Parameter.SelectList.Count;
			{
				DLGUI message_gui = client_gui.GetGUI("Message");
				message_gui.Active = string.IsNullOrEmpty(Parameter.Message) == false;
				if (message_gui.Active)
				{
					if (window_height != 0f)
					{
						// Spacing is added only when something sits above: a title 60 high with
						// SpacingMessage 50 puts the message at Y -110.
						window_height += Parameter.SpacingMessage;
					}
					message_gui.SetPositionY(-window_height);

					Vector2 text_size = message_gui.Components.Text.GetPreferredSize(Parameter.Message);
					message_gui.SetHeight(text_size.y);
					first_text_height = text_size.y;

					window_height += text_size.y;
					window_width = Mathf.Max(window_width, text_size.x);
				}

				DLGUI select_gui = client_gui.GetGUI("SelectGroup");
				select_gui.Active = select_num > 0;
				if (select_gui.Active)
				{
					// mSelectMenu and mFrameGUI are assigned only when there are choices; _Decide,
					// _Cancel and _Disappear check for null on that basis.
					mSelectMenu = select_gui.GameObject.GetComponent<SelectMenu>();
					mSelectMenu.MenuVal = select_num;
					mSelectMenu.OnChangeSelect.AddListener(_ChangeSelectMenu);

					mFrameGUI = select_gui.GetGUI("Frame");

					if (window_height != 0f)
					{
						window_height += Parameter.SpacingSelect;
					}
					select_gui.SetPositionY(-window_height);

					Text font;
					Vector2 max_text_size = Vector2.zero;
					// The layout has four item slots, SelectItem0 to SelectItem3, and hides any
					// slot past select_num; the tallest and widest choice set the item size.
					foreach (int index in Enumerable.Range(0, 4))
					{
						DLGUI item_gui = select_gui.GetGUI("SelectItem{0}", index);
						item_gui.Active = index < select_num;
						if (item_gui.Active)
						{
							DLGUI text_gui = item_gui.GetGUI(Parameter.SelectList[index].IsForceNorthRiver ? "TextEx" : "Text");
							if (Parameter.SelectList[index].IsForceNorthRiver)
							{
								item_gui.GetGUI("Text").Active = false;
								text_gui.Active = true;
							}
							font = text_gui.Components.Text;
							Vector2 text_size = font.GetPreferredSize(Parameter.SelectList[index].Text);

							if (max_text_size.x < text_size.x)
							{
								max_text_size.x = text_size.x;
							}
							if (max_text_size.y < text_size.y)
							{
								max_text_size.y = text_size.y;
							}
						}
					}

					// 文字サイズ１点だけから計算
					float margin_height = (max_text_size.y - mFrameGUI.GetHeight()) / 2f;
					// 高さ
					float item_height = 0f;
					// Each item steps down by the item height plus SpacingSelectItem, and the
					// frame position recorded is the item's top without the margin. With height
					// 50, spacing 30 and two items, the frame positions are 0 and -80 and
					// item_height ends at -160.
					foreach (int index in Enumerable.Range(0, select_num))
					{
						DLGUI item_gui = select_gui.GetGUI("SelectItem{0}", index);
						item_gui.SetHeight(max_text_size.y);
						item_gui.SetPositionY(item_height + margin_height);
						mFramePositionList.Add(item_height);
						item_height -= max_text_size.y + Parameter.SpacingSelectItem;
					}
					// Takes off the spacing after the last item and the margin: in the example
					// above, -(-160 + 30 + 5) = 125.
					float select_group_height = -(item_height + Parameter.SpacingSelectItem + margin_height);

					// セットしていく
					select_gui.SetHeight(select_group_height);
					window_height += select_group_height;

					// オマケ
					max_text_size.x += 200f; // フレームから font_sizex8 をはみ出るようにしている。半角２文字、全角１文字はみ出す。
					mFrameGUI.SetWidth(max_text_size.x);
					window_width = Mathf.Max(window_width, max_text_size.x);

					// A non-zero initial index moves the frame through the change listener; for
					// index 0 no change fires, so the frame is placed directly.
					if (Parameter.InitSelectIndex > 0)
					{
						mMuteSE = true;
						mSelectMenu.ChangeSelect(Parameter.InitSelectIndex);
						mMuteSE = false;
					}
					else
					{
						mFrameGUI.SetPositionY(mFramePositionList[0]);
					}
				}
			}

			RectTransform client_rect = client_gui.RectTransform;
			// offsetMin.x minus offsetMax.x is the left plus right inset of the client area, and
			// the y pair gives bottom plus top.
			window_width += (client_rect.offsetMin.x - client_rect.offsetMax.x); // 余白加算
			window_height += (client_rect.offsetMin.y - client_rect.offsetMax.y); // 余白加算

			// The window is never narrower than 300.
			if (window_width < 300f)
			{
				window_width = 300f;
			}
			window_gui.SetWidth(window_width);

			// 折り返し対応
			if (first_text_height > 0f)
			{
				DLGUI message_gui = client_gui.GetGUI("Message");
				Vector2 preferred_size = message_gui.Components.Text.GetPreferredSize(Parameter.Message);
				float diff = preferred_size.y - first_text_height;
				if (diff != 0f)
				{
					message_gui.SetHeight(preferred_size.y);
					window_height += diff;

					DLGUI select_gui = client_gui.GetGUI("SelectGroup");
					if (select_gui.Active)
					{
						select_gui.SetPositionY(select_gui.GetPositionY() - diff);
					}
				}
			}
			window_gui.SetHeight(window_height);

			{
				// Title
				{
					// Text is assigned only after all sizes are fixed; the measurements above used
					// GetPreferredSize on the raw strings.
					DLGUI title_gui = client_gui.GetGUI("Title");
					if (title_gui.Active)
					{
						DLGUI message_gui = title_gui.GetGUI(Parameter.TitleFontPacStarFlg ? "PacStarText" : "MainText");
						message_gui.Components.Text.SetText(Parameter.Title);
					}
				}

				// Message
				{
					DLGUI message_gui = client_gui.GetGUI("Message");
					if (message_gui.Active)
					{
						message_gui.Components.Text.SetText(Parameter.Message);
					}
				}

				// Select
				{
					DLGUI select_gui = client_gui.GetGUI("SelectGroup");
					if (select_gui.Active)
					{
						Text font;
						foreach (int index in Enumerable.Range(0, select_num))
						{
							DLGUI item_gui = select_gui.GetGUI("SelectItem{0}", index);
							PCE2DialogParam.SelectInfo select_info = Parameter.SelectList[index];
							DLGUI text_gui = item_gui.GetGUI(select_info.IsForceNorthRiver ? "TextEx" : "Text");
							font = text_gui.Components.Text;
							font.SetText(select_info.Text);

							// Disabled choices are grayed at strength 0.4 using GrayscaleMateral.
							if (!select_info.Enable)
							{
								Grayscaler grayscaler = new Grayscaler();
								grayscaler.Initialize(item_gui.GameObject, GrayscaleMateral);
								grayscaler.Grayscale(0.4f);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes all five hint slots after ResetText, taking the texts from Parameter.ButtonInfo.
		/// </summary>
		private void _InitializeButtonDisplay()
		{
			ButtonDisplay display = GameObject.Find("DialogCanvas/ButtonDisplayGroup").GetComponent<ButtonDisplay>();

			// 初期化
			display.ResetText();

			PCE2DialogParam.DisplayButtonInfo button_info = Parameter.ButtonInfo;
			display.SetText(ButtonDisplayPosition.BOTTOM_LEFT, button_info.Left);
			display.SetText(ButtonDisplayPosition.BOTTOM_LEFT_CENTER, button_info.LeftCenter);
			display.SetText(ButtonDisplayPosition.BOTTOM_CENTER, button_info.Center);
			display.SetText(ButtonDisplayPosition.BOTTOM_RIGHT_CENTER, button_info.RightCenter);
			display.SetText(ButtonDisplayPosition.BOTTOM_RIGHT, button_info.Right);
		}

		/// <summary>
		/// Listener on the select menu: moves the frame to the recorded Y for the new index.
		/// </summary>
		private void _ChangeSelectMenu(int iSelectIndex, SelectMenu iMenu)
		{
			if (!mMuteSE)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);
			}
			mFrameGUI.SetPositionY(mFramePositionList[iSelectIndex]);
		}

		private void _Decide()
		{
			// With choices, a decide is refused for a disabled item or when OnClickSelectEvent
			// returns false; without choices it always goes ahead.
			if (mFramePositionList.Count > 0)
			{
				// 無効化されていない
				if (!Parameter.SelectList[mSelectMenu.SelectIndex].Enable)
				{
					return;
				}

				if (Parameter.OnClickSelectEvent != null && !Parameter.OnClickSelectEvent(mSelectMenu.SelectIndex))
				{
					// 入力を受け付けない
					return;
				}
			}

			// アニメ開始
			if (mFrameGUI != null)
			{
				DLGUI.AnimationInfoArg anim_info = new DLGUI.AnimationInfoArg(0.08f);
				anim_info.Type = DLEasing.Type.EASING_TYPE_QUAD;
				anim_info.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;
				// Scales the frame image toward 0.85 over 0.08 seconds, with two reversing loops
				// so it pulses and returns.
				DLScaleAnimation anim = mFrameGUI.GetGUI("Image").AnimScale(new Vector2(0.85f, 0.85f), anim_info);
				anim.EndAnimationTypeProp = DLEasingAnimationBase.EndAnimationType.END_ANIM_FRONT_PAUSE;
				anim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_COUNT;
				anim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
				anim.MaxLoopCount = 2;
			}

			ButtonDisplay display = GameObject.Find("DialogCanvas/ButtonDisplayGroup").GetComponent<ButtonDisplay>();
			// The hint at DecideBlinkPosition blinks only if that slot has text.
			if (!string.IsNullOrEmpty(display.GetText(Parameter.DecideBlinkPosition)))
			{
				display.Decide(Parameter.DecideBlinkPosition);
			}
			if (!mMuteSE)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
			}
			// Set before hiding so that _Disappear reports the selected index.
			mDecideFlg = true;
			MonoBehaviourSingleton<DLDialog>.Instance.HiddenDialog(ID);
		}

		/// <summary>
		/// Does nothing unless CancelAbleFlg is set. If CancelSelectIndex names a choice other than
		/// the current one, cancel only moves the cursor there; a cancel on that index, or when no
		/// index is set, closes the dialog and reports -1.
		/// </summary>
		private void _Cancel()
		{
			if (Parameter.CancelAbleFlg)
			{
				if (!mMuteSE)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);
				}
				// キャンセルを無効に、かつキャンセルカーソル位置指定があるなら
				if (mSelectMenu != null && Parameter.CancelSelectIndex != -1 && Parameter.CancelSelectIndex != mSelectMenu.SelectIndex)
				{
					mSelectMenu.ChangeSelect(Parameter.CancelSelectIndex);
				}
				else
				{
					ButtonDisplay display = GameObject.Find("DialogCanvas/ButtonDisplayGroup").GetComponent<ButtonDisplay>();
					display.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
					// mSelectMenu is null for a dialog without choices, so it is cancelled only
					// when choices exist.
					if (mSelectMenu != null)
					{
						mSelectMenu.Cancel();
					}
					MonoBehaviourSingleton<DLDialog>.Instance.HiddenDialog(ID);
				}
			}
		}
	}
}
