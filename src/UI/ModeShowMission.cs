/*
 * Shows each expression of the mission goal as one item in a stacked list, keeps the current item
 * in colour and greys the others, and follows QuestController every frame. Setup builds one
 * MissionInfo per expression and animates the group into place. Each frame, _Update compares the
 * selected expression's raw text with the last applied text. A change to a single emphasized
 * keyword plays a bounce effect through _ChangeExpression, and any other change replaces the text
 * directly. When the quest result passes the selected index, _NextMission marks that item done and
 * moves on. mCoroutine works as a lock: while it is set, _Update does nothing, so only one of
 * these coroutines runs at a time. Notify handles the pause, end, hide and reappear messages, and
 * _Reset returns the list to its initial state.
 */
using HumanInput;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DORLABEX;

namespace UI
{
	public class ModeShowMission : ModeDLBase
	{
		//-------------------------------------------------------------
		// プライベートメンバー
		//-------------------------------------------------------------
		private List<MissionInfo> mMissionInfoList = new List<MissionInfo>();
		/// <summary>
		/// Holds the running _ChangeExpression or _NextMission coroutine. Each of them clears it as
		/// its last step, and _Reset clears it when it stops one early.
		/// </summary>
		private Coroutine mCoroutine = null;
		/// <summary>
		/// Set to false by HIDDEN_MISSION, and set back to true only when the APPEAR_MISSION
		/// fade-in finishes.
		/// </summary>
		private bool mEnableFlg = true;
		/// <summary>
		/// While this is true, _ChangeExpression stops advancing its timer, which freezes the
		/// bounce partway through.
		/// </summary>
		private bool mPauseFlg = false;
		//現在グレー判定処理をかけていないミッション番号
		private int mSelectMissionIndex = 0;
		/// <summary>
		/// The raw text of the selected expression, with its emphasize tags, as it was last
		/// applied. _Update compares it with the live text every frame.
		/// </summary>
		private string mExpressinString = string.Empty;

		public ModeShowMission()
		{

		}

		protected override IEnumerator _BeginScene()
		{
			//オブジェクト初期化と開始
			_InitializeMissionObject();
			yield return StartCoroutine(_AnimationMissionObject());
		}
		//-------------------------------------------------------------
		// パブリックメンバー
		//-------------------------------------------------------------

		private class MissionInfo
		{
			/// <summary>
			/// Pairs an item with the greyscale helper for its object. _SetMissionText replaces the
			/// helper after every text change.
			/// </summary>
			public MissionItem MissionItem;
			public Grayscaler Grayscaler;
		}

		//-------------------------------------------------------------
		// プライベートメンバー
		//-------------------------------------------------------------
		protected override void _Update()
		{
			XMLScript.MissionGoal goal = Singleton<QuestController>.Instance.GetMissionGoal();

			//準備が終わっていないときは何もしない
			if(goal == null || mCoroutine != null || !mEnableFlg) {
				return;
			}

			//ミッションの変化を見る
			//チェック可能なミッションでなければ無視する
			if(mSelectMissionIndex < goal.Expressions.Length) {
				//オブジェクト表示（表示可能なミッション）
				string inspect_ex = goal.Expressions[mSelectMissionIndex].ToString();
				// If the keyword lists have the same count and only one keyword differs, the
				// effect plays: "<emphasize>A</emphasize> x" changing to "<emphasize>B</emphasize>
				// x" gives index 0. A change in keyword count, or a change outside the keywords,
				// gives -1 and the text is swapped directly.
				if(mExpressinString != inspect_ex) {
					//変更の内容を検討する
					int diff_index = _CompereExpression(mExpressinString, inspect_ex);
					//選択している条件単体が変更の時
					if(diff_index == -1) {
						//変更を適用する
						string expression = _GetDisplayExpressionText(inspect_ex);
						_SetMissionText(mSelectMissionIndex, expression);

						mExpressinString = inspect_ex;
					} else {
						//文が変化したので変更用オブジェクトでエフェクトを作る
						mCoroutine = StartCoroutine(_ChangeExpression(inspect_ex, diff_index));
					}
				}
			}

			//現在のミッションの達成状態を監視する
			int result = Singleton<QuestController>.Instance.GetResult((long)0);
			// Each run advances one mission. For example, a result of 2 with index 0 starts
			// _NextMission, and once it clears mCoroutine, index 1 is still below 2, so it starts
			// again.
			if(mCoroutine == null && result != -1 && mSelectMissionIndex <= mMissionInfoList.Count && mSelectMissionIndex < result) {
				mCoroutine = StartCoroutine(_NextMission());
			}
		}

		protected override IEnumerator _EndScene() {
			mBaseGUI.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(0.3f, 0f));
			// The fade takes 0.3 seconds, but the wait is a full second before the scene counts as
			// ended.
			yield return new WaitForSeconds(1f);
		}

		public override void Notify(OutGameMessage iMessage) {
			if(iMessage == OutGameMessage.GAME_END) {
				End(false);
			} else if(iMessage == OutGameMessage.GAME_PAUSE_IN) {
				mPauseFlg = true;
				// Pausing also freezes the check-mark animations, so they stay in step with the
				// frozen keyword effect.
				mMissionInfoList.ForEach(iMission => iMission.MissionItem.SetMarkAnimationPause(true));
			} else if(iMessage == OutGameMessage.GAME_PAUSE_OUT) {
				mPauseFlg = false;
				mMissionInfoList.ForEach(iMission => iMission.MissionItem.SetMarkAnimationPause(false));
			} else if(iMessage == OutGameMessage.HIDDEN_MISSION) {
				mEnableFlg = false;
				DORLABEX.DLGUI group_gui = MissionGroupObject.ToGUI();
				group_gui.DeleteAllAnim();
				// After a 0.8 second delay, the group fades out over 0.4 seconds. mEnableFlg was
				// cleared above, so no changes are processed while it is hidden.
				group_gui.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(0.4f, 0.8f));
			} else if(iMessage == OutGameMessage.APPEAR_MISSION) {
				_Reset();
				DORLABEX.DLGUI group_gui = MissionGroupObject.ToGUI();
				group_gui.DeleteAllAnim();
				DORLABEX.DLFadeAnimation anim = group_gui.AnimFade(0f, 1f, new DORLABEX.DLGUI.AnimationInfoArg(0.4f, 0f));

				// _Update stays off until the fade-in completes, so no effect or advance starts
				// while the list is still appearing.
				anim.FinishAnimation.AddListener(iAnim => {
					mEnableFlg = true;
				});
			}
		}

		//ミッションオブジェクトの各種設定を行う
		private void _InitializeMissionObject()
		{
			//アルファ値初期化
			mBaseGUI.SetAlpha(1f);

			//骨組みゲームオブジェクトをGUIの中に入れる
			mBaseGUI.AddChild(MissionGroupObject);

			//既読判定がついてるオブジェクトを非表示にする
			foreach(int iIndex in Enumerable.Range(0, Singleton<QuestController>.Instance.GetMissionGoal().Expressions.Length)) {
				MissionInfo info = new MissionInfo();
				// The prefab needs children named Mission0, Mission1 and so on, one for each
				// expression of the goal.
				GameObject mission_object = MissionGroupObject.FindObject("Mission" + iIndex);
				info.MissionItem = mission_object.GetComponent<MissionItem>();
				info.Grayscaler = new Grayscaler();
				info.Grayscaler.Initialize(mission_object, mModeDef.MaterialList[0]);
				mMissionInfoList.Add(info);
			}

			XMLScript.MissionGoal goal = Singleton<QuestController>.Instance.GetMissionGoal();
			if(goal != null) {
				// Tracking starts at the first expression, matching mSelectMissionIndex's starting
				// value of 0.
				mExpressinString = goal.Expressions[0].ToString();
			}
		}

		//ミッション表示アニメーション
		private IEnumerator _AnimationMissionObject()
		{
			//既読判定がついていて現在作成したミッションを削除
			float remain_time = 0f;
			// Items that carry a mark are cleared one at a time, 0.1 seconds apart. remain_time
			// then waits 0.3 seconds more, so the last 0.4 second clear can finish.
			foreach(MissionItem iMissionItem in mMissionInfoList.Select(iInfo => iInfo.MissionItem).Where(iMission => iMission.IsShowMark())){
				iMissionItem.ClearMark(0.4f);
				yield return new WaitForSeconds(0.1f);
				remain_time = 0.3f;
			}

			if(remain_time > 0f) {
				yield return new WaitForSeconds(remain_time);
			}

			//------------------------------
			//グループのポジションをずらし表示位置にもっていく同時に縮尺を小さくする
			DORLABEX.DLGUI.AnimationInfoArg anim_info = new DORLABEX.DLGUI.AnimationInfoArg(1f, 0f);
			anim_info.Type = DORLABEX.DLEasing.Type.EASING_TYPE_SINE;
			anim_info.InOutType = DORLABEX.DLEasing.InOutType.EASING_INOUT_TYPE_OUT;

			DORLABEX.DLGUI group_gui = MissionGroupObject.ToGUI();
			GridLayoutGroup grid_layout = MissionGroupObject.GetComponent<GridLayoutGroup>();
			//表示位置を求める
			Vector2 pos = new Vector2(-80f, group_gui.GetHeight());
			pos.y -= grid_layout.cellSize.y * mMissionInfoList.Count;
			if(mMissionInfoList.Count > 1) {
				pos.y -= (grid_layout.spacing.y + 4f) * (mMissionInfoList.Count - 1);
			}
			//座標系を変更
			pos.y = -(pos.y / 2f) * 0.58f;
			//少し上に表示する
			pos.y += 50f;
			
			//アニメーションをかける
			group_gui.AnimMove(pos, anim_info);
			group_gui.AnimScale(new Vector2(0.58f, 0.58f), anim_info);
			yield return StartCoroutine(group_gui.WaitAnim());

			yield return new WaitForSeconds(0.4f);
			// Greys every item from index 1 onward, leaving only the first mission in colour.
			foreach(int iIndex in Enumerable.Range(1, mMissionInfoList.Count - 1)) {
				mMissionInfoList[iIndex].Grayscaler.Grayscale(0.3f);
				yield return new WaitForSeconds(0.3f);
			}
		}

		/// <summary>
		/// Returns the index of the first keyword that differs when both strings have the same
		/// number of emphasized keywords, and -1 otherwise or when they all match.
		/// </summary>
		private int _CompereExpression(string iString1, string iString2)
		{
			List<string> list_1 = _GetStringKeywordList(iString1);
			List<string> list_2 = _GetStringKeywordList(iString2);

			if(list_1.Count == list_2.Count) {
				foreach(int iIndex in Enumerable.Range(0, list_1.Count)) {
					if(list_1[iIndex] != list_2[iIndex]){
						return iIndex;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Collects the text inside each emphasize tag pair, in order:
		/// "a&lt;emphasize&gt;b&lt;/emphasize&gt;c&lt;emphasize&gt;d&lt;/emphasize&gt;" gives ["b",
		/// "d"]. An opening tag with no closing tag stops the scan. def_length is 11, the length of
		/// "&lt;emphasize&gt;".
		/// </summary>
		private List<string> _GetStringKeywordList(string iString)
		{
			List<string> list = new List<string>();

			string format = "emphasize";
			int def_length = format.Length + 2;//<>と/を除いた長さ

			//<emphasize>と</emphasize>の中にある文字に対して処理
			/*
			 * 例　iString：ボール（el_bu8_ball）の判定にあたると,<emphasize>バウンド</emphasize>する。
			 * <emphasize>から始まる位置を見つけて終了位置を捜す
			 * </emphasize>火点を見つけそのデータをリストに保管
			 * 見つかった分のデータを削除して次の処理へ
			 * それぞれをリストに保存したものが強調している文章
			 */
			while(true){
				int begin_index = iString.IndexOf("<" + format + ">");

				//見つからなくなったなら処理を終了する
				if(begin_index == -1){
					break;
				}

				//終了位置を頭から判断
				int end_index = iString.IndexOf("</" + format + ">", begin_index);
				//見つからなくなったなら処理を終了する
				if(end_index == -1) {
					break;
				}

				//切り出し処理
				int content_begin = begin_index + def_length;
				// For "a<emphasize>b</emphasize>", begin_index is 1, content_begin is 12 and
				// end_index is 13, so "b" is taken.
				list.Add(iString.Substring(content_begin, end_index - content_begin));
				//全部処理し終わったので文字列から削除
				iString = iString.Remove(begin_index, end_index + def_length + 1 - begin_index);
			}

			return list;
		}

		private string _GetDisplayExpressionText(string iString)
		{
			// Removes only the tags and keeps their contents, giving the text the player sees.
			return iString.Replace("<emphasize>", string.Empty).Replace("</emphasize>", string.Empty);
		}

		//ミッションシーンを当初に戻す
		private void _Reset()
		{
			XMLScript.MissionGoal goal = Singleton<QuestController>.Instance.GetMissionGoal();
			// Puts every item back to its plain text, clears the keyword overlay, greys every item
			// except the first and hides the check marks.
			mExpressinString = goal.Expressions[0].ToString();

			foreach(int iIndex in Enumerable.Range(0, mMissionInfoList.Count)) {
				//文字を表示用にかえて初期化
				string text = _GetDisplayExpressionText(goal.Expressions[iIndex].ToString());
				_SetMissionText(iIndex, text);

				//移動（移動していないかもしれないので移動量は0)
				DORLABEX.DLGUI gui = mMissionInfoList[iIndex].MissionItem.gameObject.ToGUI().GetGUI("MissionGroup/MissionTextGroup/ScalerMissionText");
				gui.SetPositionX(0f);
				gui.ClearText();
				gui.RemoveChildren();

				//一回目はグレーしない
				if(iIndex > 0) {
					mMissionInfoList[iIndex].Grayscaler.Grayscale(0.3f);
				}
				//チェックを見えなくする
				mMissionInfoList[iIndex].MissionItem.ClearMark(0f);
			}

			// A stopped coroutine never reaches its own mCoroutine = null, so the lock is released
			// here. Otherwise _Update would stay blocked.
			if(mCoroutine != null) {
				StopCoroutine(mCoroutine);
				mCoroutine = null;
			}
			mSelectMissionIndex = 0;
			mPauseFlg = false;
		}

		private void _SetMissionText(int iMissionIndex, string iText)
		{
			//初期化
			if(mMissionInfoList[iMissionIndex].Grayscaler != null) {
				mMissionInfoList[iMissionIndex].Grayscaler.Reset();
			}
			mMissionInfoList[iMissionIndex].MissionItem.SetMissionText(iText, false);
			mMissionInfoList[iMissionIndex].Grayscaler = new Grayscaler();
			// A new greyscale helper is built on the item's object after the text changes, using
			// the mode's first material.
			mMissionInfoList[iMissionIndex].Grayscaler.Initialize(mMissionInfoList[iMissionIndex].MissionItem.gameObject, mModeDef.MaterialList[0]);
		}

		//内容変更
		private IEnumerator _ChangeExpression(string iExpressionString, int iKeywordIndex)
		{
			// The index is captured here, so the final restore targets this item. The check near
			// the end then compares it with the live index.
			int mission_index = mSelectMissionIndex;
			bool loop_flg = true;
			DORLABEX.DLEasingManager manager = new DORLABEX.DLEasingManager(DORLABEX.DLEasing.Type.EASING_TYPE_BOUNCE, DORLABEX.DLEasing.InOutType.EASING_INOUT_TYPE_OUT);
			MissionItem mission_item = mMissionInfoList[mission_index].MissionItem;
			int font_size = mission_item.GetMissionTextFontSize();
			//置換に使うシステムキー
			string sys_key = "<_>";
			//拡大する割合
			float scale = 2.5f;

			//最後の強調文字位置を記録するGUI
			DORLABEX.DLGUI keyword_gui = new DORLABEX.DLGUI(mission_item.gameObject, "MissionGroup/MissionTextGroup/ScalerMissionText");

			while(loop_flg) {
				//強調したい文字を選択する
				int find_pos = -1;
				// Finds the (iKeywordIndex+1)th opening tag. For iKeywordIndex 1, this is the
				// position of the second "<emphasize>".
				foreach(int iIndex in Enumerable.Range(0, iKeywordIndex + 1)) {
					find_pos = iExpressionString.IndexOf("<emphasize>", find_pos == -1 ? 0 : find_pos + 1);
					if(find_pos == -1) {
						break;
					}
				}

				if(find_pos == -1) {
					break;
				}

				//システムキー付の文字に対して表示用に処理をかえる
				string base_string = iExpressionString.Insert(find_pos, sys_key);
				base_string = _GetDisplayExpressionText(base_string);

				int insert_index = base_string.IndexOf(sys_key);
				//強調したい文字列の大きさをGUIで操作したい
				string keyword = _GetStringKeywordList(iExpressionString)[iKeywordIndex];

				//置換するために選択した文字を除く
				base_string = base_string.Replace(sys_key, string.Empty);
				base_string = base_string.Remove(insert_index, keyword.Length);

				//置換したい文字と長さを調整したスペースを作る
				string space = string.Empty;
				foreach(int temp in Enumerable.Range(0, keyword.Length)) {
					space += " ";
				}

				//置換する文字列
				string insert_str = "<size={0}>" + space + "</size>";

				//テキストを置いた位置を記録するGUIにテキストを設定する
				keyword_gui.Components.Text.SetText(base_string.Substring(0, insert_index), false, true);
				//置きたい文字の長さを取得できたので場所を記録する
				keyword_gui.SetPositionX(keyword_gui.Components.Text.preferredWidth);
				keyword_gui.SetText(keyword);
				keyword_gui.RemoveChildren();//コルーチン終了まで記録することは無いので削除しておく

				manager.Time = 0f;
				manager.EndTime = 1f;
				// The loop runs only once, because the flag is cleared before the animation
				// starts.
				loop_flg = false;//ループ終了が2周目は元の処理に戻るのでフラグ終了（文字が除去されるので文章が修正に入る）
				while(manager.Time < manager.EndTime) {
					//ポーズしていないなら処理をする
					if(!mPauseFlg) {
						manager.Time += Time.deltaTime;
						if(manager.Time > manager.EndTime) {
							manager.Time = manager.EndTime;
						}

						//移行したい文字の大きさを求める
						float pos = manager.Position;
						//1度拡大縮小を行うため制御位置を変更する
						if(pos > 0.5f) {
							pos = 1f - pos;
						}

						// pos rises to 0.5 and then falls back, so the size grows and shrinks
						// once, peaking at 3.5 times the font size. For example, with a font size
						// of 40 and pos 0.25, the size is (int)(0.25*2*2.5*40)+40 = 90.
						int set_font_size = ((int)(pos * 2f * scale * font_size) + font_size);
						//大きさを置いた様式を作成しテキストの大きさを変更する。先ほど置いた箇所にだけ反映させる
						mission_item.SetMissionText(base_string.Insert(insert_index, string.Format(insert_str, set_font_size)), false);
						//置いた箇所の文字を取得し大きさを変更する
						keyword_gui.Components.Text.fontSize = set_font_size;
					}
					yield return 0;
				}
			}
			//テキストを空にしておく
			keyword_gui.SetText(string.Empty);

			//置かれている最中に表示されているミッションの文章を通常状態（表示したい文）の状態に戻す
			_SetMissionText(mission_index, _GetDisplayExpressionText(iExpressionString));
			//今置かれている位置が現在のミッション位置でなければグレーアウトする
			if(mission_index != mSelectMissionIndex) {
				mMissionInfoList[mission_index].Grayscaler.Grayscale(0.3f);
			}

			yield return 0;

			//文章を置いたので元の文書を上書きしておく
			mExpressinString = iExpressionString;
			mCoroutine = null;
		}

		//次のミッションを表示する
		private IEnumerator _NextMission()
		{
			MissionItem mission_item = mMissionInfoList[mSelectMissionIndex].MissionItem;
			mission_item.ShowCheckMark(0.35f);

			do {
				//完了するまでループ
				yield return 0;
			} while(mission_item.IsMarkAnimation());
			// After the check-mark animation finishes, waits a further 0.6 seconds before greying
			// the completed item.
			yield return new WaitForSeconds(0.6f);

			mMissionInfoList[mSelectMissionIndex].Grayscaler.Grayscale(0.3f);
			++mSelectMissionIndex;

			//まだミッションがあるなら進める
			if(mSelectMissionIndex < mMissionInfoList.Count) {
				XMLScript.MissionGoal goal = Singleton<QuestController>.Instance.GetMissionGoal();
				mExpressinString = goal.Expressions[mSelectMissionIndex].ToString();
				// The next item is un-greyed and its expression becomes the tracked text. Past the
				// last item, nothing more is tracked.
				mMissionInfoList[mSelectMissionIndex].Grayscaler.Reset();
			}
			mCoroutine = null;
		}

		protected override string PrefabName {
			get {
				return "ModeShowMission";
			}
		}

		protected override string PrefabPath {
			get {
				return "Adventure/ShowMission/Prefabs/ModeShowMission";
			}
		}

		/// <summary>
		/// Must be assigned before _BeginScene, because _InitializeMissionObject attaches it and
		/// looks up the mission items inside it.
		/// </summary>
		public GameObject MissionGroupObject { get; set; }
	}
}
