/*
 * Shows the user-support page in one of two layouts: GameObjectList[0] when the language is
 * Japanese and [1] otherwise. Only cancel is handled, which plays a sound and ends the mode.
 * _Terminate then returns to ModeOptionMain.
 */
using DORLABEX;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace UI {

	public class ModeOptionUserSupport : ModeDLBase {

		#region override function

		protected override string PrefabPath {
			get {
				return "Option/Prefabs/ModeOptionUserSupport";
			}
		}
		protected override string PrefabName {
			get {
				return "ModeOptionUserSupport";
			}
		}

		protected override IEnumerator _Initialize()
		{
			yield return 0;
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => {

				// 決定ボタン描画
				mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);

				// サウンド再生
				SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);

				End(false);
			});
		}

        protected override IEnumerator _BeginScene()
        {
			int index = (SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.IsLanguageJP()) ? 0 : 1;
			mModeDef.GameObjectList[index].ToGUI().Active = true;
			if(index == 1)
			{
				DLGUI group = mModeDef.GameObjectList[1].ToGUI();
				float pos = 0.0f;
				// Stacks Display1 to Display3 vertically with a 60-unit gap. Each Value is sized
				// to its text's preferred height, and the display height is that height minus the
				// Value's Y offset. For example, text heights 100 and 200 with a Value Y of -20
				// give heights 120 and 220, placed at Y 0 and -180.
				foreach(int iIndex in Enumerable.Range(1, 3))
				{
					DLGUI display_gui = group.GetGUI("Display{0}", iIndex);
					DLGUI value_gui = display_gui.GetGUI("Value");
					float height = value_gui.Components.Text.preferredHeight;
					value_gui.SetHeight(height);

					height = height - value_gui.GetPositionY();
					display_gui.SetHeight(height);
					display_gui.SetPositionY(-pos);
					pos += height + 60.0f;
				}
			}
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
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeOptionMain>();
		}
		#endregion override function
	}
}
