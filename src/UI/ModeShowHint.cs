/*
 * Shows the current mission's hint in a window sized to fit the text, then waits for the player to
 * close it or, optionally, to ask for the demo. _Initialize waits until no dialog is open, then
 * fills in the title and hint. It measures the hint at an oversized width to get its single-line
 * width, and measures it again at the final width to get its height. _BeginScene shows the demo
 * button prompt only when DemoShowFlg is set, then fades in. _Update ends the mode on OK or RL,
 * and _Terminate sends HIDDEN_HINT to ModeManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	public class ModeShowHint : ModeDLBase
	{
		private const float MAX_TEXTBOX_WIDTH = 1800f;
		private const float MARGIN_SIZE = 128f;

		//デモ表示の有無
		private bool mDemoShowFlg;

		//デモを表示したかどうか
		private bool mPlayDemo;

		//背景の有効または無効
		private bool mValidBackgroundFlg = true;

		//-------------------------------------------------------------
		// パブリックメンバー
		//-------------------------------------------------------------
		public ModeShowHint() {
		}

		//デモ表示の有無
		public bool DemoShowFlg {
			get { return mDemoShowFlg; }
			set { mDemoShowFlg = value; }
		}

		//デモ表示したかどうか
		public bool PlayDemo {
			// Only _ShowDemo sets this to true in this class, so it records whether the demo input
			// is what ended the mode.
			get { return mPlayDemo; }
			set { mPlayDemo = value; }
		}

		//ヒント背景有効無効フラグ
		public bool ValidBackgroundFlg {
			get { return mValidBackgroundFlg; }
			set { mValidBackgroundFlg = value; }
		}

		protected override IEnumerator _Initialize()
		{
			while(SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog()) {
				yield return 0;
			}

			//------------------------------
			//GUI参照
			DORLABEX.DLGUI window = mBaseGUI.GetGUI("Window");
			XMLScript.MissionGoal goal = Singleton<QuestController>.Instance.GetMissionGoal();

			//------------------------------
			//タイトル
			window.GetGUI("MissionTitle").Components.Text.SetText(goal.GetTitleString(), false, true);

			//------------------------------
			//テキストボックス
			// 文字が入るサイズに設定してテキストの横幅を取得する
			DORLABEX.DLGUI message_box = window.GetGUI("MessageBox");

			//一行確認用でおおきくポップ
			message_box.SetWidth(3000f);
			// The 3000 width keeps the hint on one line, so preferredWidth below is the width of
			// the whole hint laid out on a single line.
			message_box.Components.Text.SetText(goal.GetHint(), false, true);

			//文字の横幅にウィンドウのサイズ+マージンを設定
			float width = message_box.Components.Text.preferredWidth;
			// Adds 128 of margin and caps the result at 1800, so longer hints wrap: a 1000-wide
			// hint gives a 1128 window, and a 2500-wide hint is capped at 1800.
			window.SetWidth(Mathf.Min(width + MARGIN_SIZE, MAX_TEXTBOX_WIDTH));
			// The 64 insets on each side add up to MARGIN_SIZE, so the text area is the window
			// width minus 128.
			message_box.RectTransform.offsetMin = new Vector2(64, 64);
			message_box.RectTransform.offsetMax = new Vector2(-64, -64);

			// 使用したテキストオブジェクトを削除
			message_box.RemoveChildren();

			//文字が収まるように正しい高さを取る
			message_box.Components.Text.SetText(goal.GetHint(), false, true);

			// ヒントの高さを取得してウインドウのために補正を掛ける
			float height = message_box.Components.Text.preferredHeight + MARGIN_SIZE;

			//ウインドウのサイズを設定
			window.SetHeight(Mathf.Max(height, 0f));

			// The height must be measured after the width is final, because wrapping at the
			// narrower width changes how many lines the hint takes.
			yield return 0;
		}

		protected override IEnumerator _BeginScene() {
			//ボタンテキスト記憶
			if(mDemoShowFlg) {
				mButtonDisplay.SetText(ButtonDisplayPosition.BOTTOM_CENTER, SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_Demo"));
				mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_CENTER, 0.7f);
			}

			yield return StartCoroutine(_FadeInFilter(0.4f));

			if(!mValidBackgroundFlg) {
				// Runs only after the filter fade-in has finished, so the background is hidden
				// just before the window fades in.
				mBaseGUI.GetGUI("Background").Active = false;
			}

			mBaseGUI.AnimFade(1f, new DORLABEX.DLGUI.AnimationInfoArg(0.4f, 0f));
			yield return StartCoroutine(mBaseGUI.WaitAnim());
		}

		protected override IEnumerator _EndScene() {
			mBaseGUI.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(0.4f, 0f));
			yield return StartCoroutine(mBaseGUI.WaitAnim());
		}

		protected override IEnumerator _Terminate() {
			yield return 0;

			//通知
			ModeManager.SEventParam notify_event;
			notify_event = new ModeManager.SEventParam();
			notify_event.type = ModeManager.EventType.OutGame;
			notify_event.outgameMessage = OutGameMessage.HIDDEN_HINT;
			// Sent one frame after termination starts, to tell ModeManager that the hint has been
			// hidden.
			SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref notify_event);
		}

		protected override void _Update()
		{
			// 終了判定
			if (Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.OK))
			{
				// OK is checked first, so if OK and RL are pressed in the same frame the mode
				// closes without the demo.
				_CancelMode();
				return;
			}

			// デモを見るかどうか
			if (mDemoShowFlg && Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.RL))
			{
				_ShowDemo();
				return;
			}
		}

		//-------------------------------------------------------------
		// プライベートメンバー
		//-------------------------------------------------------------
		/// <summary>
		/// モードキャンセル
		/// </summary>
		private void _CancelMode()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT);
			End(false);
		}

		/// <summary>
		/// デモ表示
		/// </summary>
		private void _ShowDemo()
		{
			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_CENTER);
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
			// The flag is set before End so it already holds its value when the mode finishes.
			mPlayDemo = true;
			End(false);
		}
		protected override string PrefabName {
			get {
				return "ModeShowHint";
			}
		}

		protected override string PrefabPath {
			get {
				return "Adventure/ShowHint/Prefabs/ModeShowHint";
			}
		}
	}
}
