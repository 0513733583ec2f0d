using HumanInput;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	public class ModeTitle : ModeDLBase
	{
		/// <summary>
		/// Counts only while the window has focus. Once it passes 90, the mode ends for the demo.
		/// </summary>
		private float mWaitTime = 0;
		//ジャンプするステータス。-1は設定なし。初めだけ抜けて時間になったら
		//自動デモへ飛ばす。
		private int mJumpStatus = -1;

		//-------------------------------------------------------------
		// パブリックメンバー
		//-------------------------------------------------------------
		public ModeTitle() {
		}

		protected override IEnumerator _Initialize()
		{
			//コントローラと他の機器の通信を切る
			SingletonMonoBehaviour<Framework>.Instance.GetControllerManager().SetActiveController(false);

			SingletonMonoBehaviour<SoundManager>.Instance.Play(BGMTagEnum.BGMTag.Entrance, true);

			//ボタンを押すまでにタイトル画面を開いた、遷移して自動的に開放されるのでスタックしない。
			yield return new WaitForSeconds(0.3f);

			// OK is registered only after the 0.3 second wait, so start input is ignored at first.
			mRepeatInputProcMap.Add(SystemInputLabel.OK, () => _GameStart());
		}


		protected override IEnumerator _BeginScene() {
			//先に表示を済ませておく
			StartCoroutine(_StartFlash());

			mBaseGUI.SetAlpha(1f);

			yield return StartCoroutine(_FadeInFilter(0.4f));

			//ゲームスタートボタン
			DORLABEX.DLGUI gamestart_gui = mBaseGUI.GetGUI("GameStartGroup");
			gamestart_gui.Active = true;
			gamestart_gui.SetAlpha(0f);
			gamestart_gui.AnimFade(1f, new DORLABEX.DLGUI.AnimationInfoArg(1f, 0f));//アルファ値0->1に切替

			//著作権テキスト
			DORLABEX.DLGUI copywrite_gui = mBaseGUI.GetGUI("CopyWriteText");
			copywrite_gui.Active = true;
			copywrite_gui.SetAlpha(0f);
			copywrite_gui.AnimFade(1f, new DORLABEX.DLGUI.AnimationInfoArg(1f, 0f));//アルファ値0->1に切替

			yield return StartCoroutine(SingletonMonoBehaviour<LogoManager>.Instance.ShowTitleLogo());

			// Enabled once the logo is shown. The demo path turns it off again in _EndScene.
			SingletonMonoBehaviour<LogoManager>.Instance.RockBeatFlg = true;

			//GUIのコンポーネントの制御が1フレーム遅れるので表示した後にコンポーネントを動かす
			gamestart_gui.GetGUI("Text").GameObject.GetComponent<DORLABEX.DLFadeAnimation>().IsPause = false;
		}

		protected override void _Update() {
			//タイトルバックの表示している時間をカウント
			if(SingletonMonoBehaviour<Framework>.Instance.WindowFocus) {
				mWaitTime += Time.deltaTime;
			}

			//90秒放置してれば自動デモへ飛ぶ
			if(mWaitTime > 90f) {
				// After the timeout, base._Update is no longer called, so the registered OK input
				// is not handled.
				mFadeOutFlg = true;
				mJumpStatus = 1;
				SingletonMonoBehaviour<UIUtility>.Instance.SetShowWait(true);
				End(false);
			} else {
				base._Update();
			}
		}

		protected override IEnumerator _EndScene() {
			//自動デモでない時だけゲームスタートのアニメーションを処理する
			if(mJumpStatus != 1) {
				DORLABEX.DLGUI gamestart_gui = mBaseGUI.GetGUI("GameStartGroup");
				DORLABEX.DLGUI text_gui = gamestart_gui.GetGUI("Text");
				text_gui.GameObject.GetComponent<DORLABEX.DLFadeAnimation>().IsPause = true;
				text_gui.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(0.2f, 0f));//アルファ値1->0に切替
				gamestart_gui.AnimWidth(94f, new DORLABEX.DLGUI.AnimationInfoArg(0.6f, 0.1f, DORLABEX.DLEasing.Type.EASING_TYPE_QUINT, DORLABEX.DLEasing.InOutType.EASING_INOUT_TYPE_OUT));
				gamestart_gui.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(0.25f, 0.7f)); //アルファ値1->0に切替

				//著作権テキストもアニメーションして終了する
				text_gui = mBaseGUI.GetGUI("CopyWriteText");
				text_gui.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(0.4f, 0.7f));

				yield return new WaitForSeconds(1.2f);

				//おわるまでwhileして終わらせる
				while(SingletonMonoBehaviour<LogoManager>.Instance.IsLogoAnimation()) {
					yield return 0;
				}
			} else {
				//すでに次に飛ぶので振動を終わらせる
				SingletonMonoBehaviour<LogoManager>.Instance.RockBeatFlg = false;
			}
		}

		protected override IEnumerator _Terminate()
		{
			yield return 0;

			// With the default of -1, no mode is ended by input or timeout, and no next mode is
			// created.
			switch (mJumpStatus)
			{
				case 0: // OK
					ModeMainMenu.ResetMemorySelect();
					SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeMainMenu>();
					break;
				case 1: // 自動デモ
					SingletonMonoBehaviour<LogoManager>.Instance.Hidden();
					int[] id_list = Singleton<Property>.Instance.GetAtractCourceIdList();
					// The integer Random.Range excludes its upper bound, so index is a valid
					// position in id_list.
					int index = Random.Range(0, id_list.Length);
					// 設定と再生データ
					Singleton<Property>.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.SCORE_ATTACK;
					Singleton<Property>.Instance.GameSetting.ScoreAttackSetting.SetCourceId(id_list[index]);
					Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.ATRACT_DEMO;
					SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeGame>();
					break;
				default:
					break;
			}
		}

		private IEnumerator _StartFlash()
		{
			yield return new WaitForSeconds(0.75f);

			//フラッシュ表示を行う
			yield return StartCoroutine(SingletonMonoBehaviour<UIUtility>.Instance.FlashTitleDisplay());
		}

		private void _GameStart()
		{
			//非同期で表示フラッシュを行う
			StartCoroutine(_FlashDisplay());

			//通信を繋げる
			SingletonMonoBehaviour<Framework>.Instance.GetControllerManager().SetActiveController(true);

			//ステータスを遊んでいるスタータスに変更する
			MisaRel.BasePresence presence = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.Presence;
			// If the profile has no presence, the status change is skipped.
			if(presence != null) {
				presence.ChangePresenceStatus(MisaRel.BasePresence.UserStatus.Playing);
			}

			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
			// Setting the status to 0 makes _EndScene play the start-button exit and makes
			// _Terminate open the main menu.
			mJumpStatus = 0;
			End(false);
		}

		//-------------------------------------------------------------
		// プライベートメンバー
		//-------------------------------------------------------------
		protected override string PrefabName {
			get {
				return "ModeTitle";
			}
		}

		protected override string PrefabPath {
			get {
				return "Title/Prefabs/ModeTitle";
			}
		}
	}
}
