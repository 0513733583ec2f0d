/*
 * Builds the option menu and routes the player to one option screen. _Initialize fills each
 * visible entry with localized text and records its position, so a frame can follow the selection.
 * It also wires up, down, OK and cancel input. A selection change moves the frame, plays a sound
 * and switches the skybox. Deciding or cancelling calls End(false), and _Terminate then reads the
 * menu state to create the next mode. The static MemorySelectIndex keeps the last decided entry,
 * so reopening the menu restores it.
 */
using DORLABEX;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI {

    public class ModeOptionMain : ModeDLBase {

		private SelectMenu mSelectMenu;
		private DLGUI mFrameGUI;
		/// <summary>
		/// Holds positions only for active elements, so its indices follow the SelectMenu rows
		/// rather than label_list.
		/// </summary>
		private List<Vector2> mFramePositionList = new List<Vector2>();

		#region override function
		protected override string PrefabPath {
			get {
				return "Option/Prefabs/ModeOptionMain";
			}
		}
		protected override string PrefabName {
			get {
				return "ModeOptionMain";
			}
		}

		protected override IEnumerator _Initialize()
		{
			TextExtension.ClearStringList();

			DLGUI layout_group = mBaseGUI.GetGUI("SelectGroup/ListGroup/LayoutGroup");
			MultiLanguageTextManager manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

			string[] label_list = new string[]{	"OPT_MN_HowToLabel",		"OPT_MN_ControlsLabel",
												"OPT_MN_SettingsLabel",		"OPT_MN_AudioLabel",
												"OPT_MN_CreditsLabel",		"OPT_MN_UserSupportLabel"};

			// Element2 carries the Controls label, so hiding it removes that entry and the loop
			// below skips it.
			layout_group.GetGUI("Element2").Active = false;
			yield return 0;

			// Element names are 1-based: iIndex 0 reads Element1. An inactive element gets no
			// label and no stored position.
			foreach(int iIndex in Enumerable.Range(0, label_list.Length))
			{
				DLGUI element_gui = layout_group.GetGUI("Element{0}", iIndex + 1);
				if(element_gui.Active)
				{
					string text = manager.GetText(label_list[iIndex]);
					element_gui.GetGUI("Text").Components.Text.SetText(text);
					mFramePositionList.Add(element_gui.GetPosition());
				}
			}

			mSelectMenu = layout_group.GameObject.GetComponent<SelectMenu>();
			// Five rows, which is the six labels minus the hidden Element2.
			mSelectMenu.MenuVal = 5;
			mSelectMenu.OnChangeSelect.AddListener(_ChangeMenuIndex);
			// A stored value of -1 keeps the menu's own default selection.
			if(MemorySelectIndex != -1)
			{
				mSelectMenu.SelectIndex = MemorySelectIndex;
			}

			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.UP, 	() => { mSelectMenu.Prev(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.DOWN, 	() => { mSelectMenu.Next(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, 	() => { _DecideMenu(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { _CancelMenu(); });

			mFrameGUI = mBaseGUI.GetGUI("SelectGroup/ListGroup/Frame");
			// SelectIndex must be below the number of stored positions, or this lookup goes out of
			// range.
			mFrameGUI.SetPosition(mFramePositionList[mSelectMenu.SelectIndex]);

			yield return 0;
		}

        protected override IEnumerator _BeginScene()
        {
			yield return StartCoroutine(_FadeInFilter());
			yield return 0;
			mBaseGUI.SetAlpha(1.0f);
        }

        protected override IEnumerator _EndScene()
        {
			yield return 0;
        }

		protected override IEnumerator _Terminate()
		{
			yield return 0;

			ModeManager manager = SingletonMonoBehaviour<ModeManager>.Instance;
			if(mSelectMenu.IsCancel())
			{
				// Game中でなければMainMenuに遷移
				if(!manager.IsExistMode(typeof(ModeGame)))
				{
					manager.CreateMode<ModeMainMenu>();
				}
				// After a cancel, the next open starts at the first entry. If a ModeGame exists,
				// no mode is created here.
				MemorySelectIndex = 0;
			}
			else
			{
				MemorySelectIndex = mSelectMenu.SelectIndex;
				// Skips the hidden Controls entry when mapping row to mode: row 0 stays 0
				// (HowToPlay), row 1 becomes 2 (Settings), and row 4 becomes 5 (UserSupport). Case
				// 1 is therefore never reached.
				int index = MemorySelectIndex;
				if(index > 0)
				{
					index++;
				}
				switch(index)
				{
				case 0:
					manager.CreateMode<ModeOptionHowToPlay>();
					break;
				case 1:
					manager.CreateMode<ModeOptionControls>();
					break;
				case 2:
					manager.CreateMode<ModeOptionSettings>();
					break;
				case 3:
					manager.CreateMode<ModeOptionAudio>();
					break;
				case 4:
					manager.CreateMode<ModeOptionCredits>();
					break;
				case 5:
					manager.CreateMode<ModeOptionUserSupport>();
					break;
				}
			}
		}
		#endregion override function

		#region private function
		/// <summary>
		/// Static, so the value outlives this instance and is shared by every ModeOptionMain.
		/// </summary>
		private static int MemorySelectIndex = 0;

		/// <summary>
		/// Called by SelectMenu when the selection changes. The skybox receives the row plus 3, so
		/// row 2 sends 5.
		/// </summary>
		private void _ChangeMenuIndex(int iSelectIndex, SelectMenu iMenu)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);
			mFrameGUI.SetPosition(mFramePositionList[iSelectIndex]);
			SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController().MenuSwitching(iSelectIndex + 3);
		}

		private void _DecideMenu()
		{
			// 決定ボタン描画
			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT);

			// 項目選択アニメーション
			DLGUI.AnimationInfoArg arg = new DLGUI.AnimationInfoArg(0.08f, 0.0f);
			arg.Type = DLEasing.Type.EASING_TYPE_QUAD;
			arg.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;
			// Shrinks the frame to 85% over 0.08 s. The loop runs twice with a reverse flip, so
			// the shrink is played back.
			DLScaleAnimation anim = mFrameGUI.AnimScale(new Vector2(0.85f, 0.85f), arg);
			anim.EndAnimationTypeProp = DLEasingAnimationBase.EndAnimationType.END_ANIM_FRONT_PAUSE;
			anim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_COUNT;
			anim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
			anim.MaxLoopCount = 2;

			// サウンド再生
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			// _Terminate later reads SelectIndex to choose the next mode.
			End(false);
		}

		private void _CancelMenu()
		{
			// 決定ボタン描画
			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);

			// サウンド再生
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);

			// Must come before End, because _Terminate checks IsCancel to choose between the
			// cancel path and the decide path.
			mSelectMenu.Cancel();

			End(false);
		}
		#endregion private function
    }
}
