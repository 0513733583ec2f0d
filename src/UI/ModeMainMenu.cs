/*
 * Runs a main menu of four mode panels placed in 3D around a centered selection, with a static
 * remembered selection that outlives each instance. _Initialize parents the prefab under
 * UI3DCanvas, hooks SelectMenu's change event and binds left, right, OK and cancel input;
 * _BeginScene then builds panel state from save records, flies the panels in and plays any pending
 * unlock sequence. Moving the selection calls _ChangeMenuIndex, which sets InvalidChange until the
 * slide ends, so _DecideMenu and _Unlock wait for it. Deciding ends the mode; _EndScene flies the
 * panels out and _Terminate stores the selection and creates the mode for the chosen panel.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DORLABEX;
using PCE2;
using PCE2.Define;

namespace UI
{
	/// <summary>
	/// Panel indices used throughout: 0 leads to the tutorial course select, 1 to score attack, 2
	/// to adventure and 3 to options, matching the branches in _Terminate.
	/// </summary>
	public class ModeMainMenu : ModeDLBase
	{
		private SelectMenu mSelectMenu;
		/// <summary>
		/// Static so the selection survives between menu instances; -1 means nothing is remembered,
		/// which keeps SelectMenu's own index and skips the logo animation in _BeginScene. It
		/// returns to -1 after a forced end or through ResetMemorySelect.
		/// </summary>
		private static int MemorySelectIndex = -1;

		public static void ResetMemorySelect()
		{
			MemorySelectIndex = -1;
		}

		protected override IEnumerator _Initialize()
		{ yield return 0;
			TextExtension.ClearStringList();
			SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.UI_3D, true);
			GameObject target_canvas = GameObject.Find("UI3DCanvas");

			mBaseObject.SetParent(target_canvas, false);
			mSelectMenu = mBaseGUI.FindObject("SelectGroup").GetComponent<SelectMenu>();
			mSelectMenu.OnChangeSelect.AddListener(_ChangeMenuIndex);
			//最後に選択していたものを表示させる
			if(MemorySelectIndex != -1)
			{
				mSelectMenu.SelectIndex = MemorySelectIndex;
			}

			// The skybox follows the menu index here and again on every selection change in
			// _ChangeMenuIndex.
			SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController().MenuSwitching(mSelectMenu.SelectIndex);

			// Left and right only step SelectMenu; the layout, skybox and sound follow through the
			// OnChangeSelect listener added above.
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.LEFT, () => mSelectMenu.Prev());
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RIGHT, () => mSelectMenu.Next());
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, _DecideMenu);
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, _CancelMenu);

			Singleton<GlobalTimer>.Instance.MeasureWideFps = true;
		}

		protected override IEnumerator _BeginScene()
		{
			_InitializePanel();
			// All four panels start hidden; the intro below reactivates the center panel and every
			// side slot, which with four panels and three slots per side covers every panel.
			foreach (int iIndex in Enumerable.Range(0, 4)) {  mModeDef.GameObjectList[iIndex].ToGUI().Active = false;  }
			mBaseGUI.SetAlpha(1f);

			//フィルターが有効ならフィルターを表示する
			if(IsActiveFilter())
			{
				yield return StartCoroutine(_FadeInFilter(0.4f));
				yield return new WaitForSeconds(0.24f);
			}

			//最後に選択していたメニューから並んでいるならロゴアニメーションを再生する
			if(MemorySelectIndex != -1)
			{
				// The logo coroutine is started without waiting for it; only a 0.1 s pause
				// separates it from the panel intro.
				StartCoroutine(SingletonMonoBehaviour<LogoManager>.Instance.ShowMainMenuLogo());
				yield return new WaitForSeconds(0.1f);
			}

			int select_index = mSelectMenu.SelectIndex;

			_RefreshPlacement(select_index);

			// The center panel rises from y -200 and z -700 to its resting y -20.5 and z 0 while
			// its X rotation goes from 50 to 0.
			DLGUI center_window = mPlacementInfo.SelectGUI;
			center_window.SetPositionX(0);
			center_window.Active = true;
			DLGUI.AnimationInfoArg anim_info = new DLGUI.AnimationInfoArg(0.2f, 0f);
			center_window.AnimRotateX(50f, 0f, anim_info);
			anim_info.Type = DLEasing.Type.EASING_TYPE_SINE;
			anim_info.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;
			center_window.AnimMoveY(-200f, -20.5f, anim_info);
			center_window.AnimMoveZ(-700f, 0f, anim_info);

			// Side panels start after 0.08 s and each further ring starts 0.1 s later, so ring 0
			// starts at 0.08, ring 1 at 0.18 and ring 2 at 0.28; each moves in z from 1000 below
			// its slot depth to the slot depth.
			anim_info.DelayTime = 0.08f;
			DLGUI last_window = center_window;
			foreach (int iIndex in Enumerable.Range(0, 3))
			{
				// StockPositionList holds slot k for a panel k+1 steps from the center; left
				// panels use the same slot with x negated.
				Vector3 pos = StockPositionList[iIndex];
				if (mPlacementInfo.LeftGUI[iIndex] != null)
				{
					last_window = mPlacementInfo.LeftGUI[iIndex];
					last_window.Active = true;
					last_window.SetPosition(-pos.x, pos.y);
					last_window.AnimMoveZ(pos.z - 1000f, pos.z, anim_info);
				}
				if (mPlacementInfo.RightGUI[iIndex] != null)
				{
					last_window = mPlacementInfo.RightGUI[iIndex];
					last_window.Active = true;
					last_window.SetPosition(pos.x, pos.y);
					last_window.AnimMoveZ(pos.z - 1000f, pos.z, anim_info);
				}
				anim_info.DelayTime += 0.1f;
			}
			// last_window ends as the last side panel activated, the one in the farthest occupied
			// ring with the latest delay, so waiting on it waits for the whole intro.
			yield return StartCoroutine(last_window.WaitAnim());

			//ロックの解除
			OptionRecords option_records = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();

			// mLockFlgList false means the save records meet the requirement, while
			// ScoreAttackLock false means the unlock has not been shown yet, so this pair plays
			// the unlock once. Score attack is handled before adventure, and each waits for its
			// save step.
			if (!mLockFlgList[0] &&
				!option_records.LocksOption.ScoreAttackLock)
			{
				yield return StartCoroutine(_Unlock(1));
			}
			if (!mLockFlgList[1] &&
				!option_records.LocksOption.AdventureLock)
			{
				yield return StartCoroutine(_Unlock(2));
			}

			mButtonDisplay.SetText(ButtonDisplayPosition.BOTTOM_LEFT, SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_GameExit_ST"));
		}

		/// <summary>
		/// Reverses the intro: the outer ring moves first (index 2, then 1, then 0, each 0.1 s
		/// later), clearing running animations and pushing side panels 1200 back in z from their
		/// slot.
		/// </summary>
		protected override IEnumerator _EndScene()
		{
			DLGUI.AnimationInfoArg anim_info = new DLGUI.AnimationInfoArg(0.2f, 0f);
			anim_info.Type = DLEasing.Type.EASING_TYPE_SINE;
			anim_info.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;
			foreach (int iIndex in Enumerable.Range(0, 3))
			{
				int index = 2 - iIndex;
				float z_pos = StockPositionList[index].z;
				if (mPlacementInfo.LeftGUI[index] != null)
				{
					mPlacementInfo.LeftGUI[index].DeleteAllAnim();
					mPlacementInfo.LeftGUI[index].AnimMoveZ(z_pos - 1200f, anim_info);
				}
				if (mPlacementInfo.RightGUI[index] != null)
				{
					mPlacementInfo.RightGUI[index].DeleteAllAnim();
					mPlacementInfo.RightGUI[index].AnimMoveZ(z_pos - 1200f, anim_info);
				}
				anim_info.DelayTime += 0.1f;
			}
			// The center panel leaves at 0.3 s, after every side ring has started, retracing its
			// intro path to y -200, z -700 and a 50 degree tilt.
			float delay_time = 0.3f;
			anim_info.DelayTime = delay_time;
			DLGUI center_window = mPlacementInfo.SelectGUI;
			center_window.AnimMoveY(-200f, anim_info);
			center_window.AnimMoveZ(-700f, anim_info);
			// A new argument object is built so the rotation does not take the sine-out settings
			// applied to the moves above.
			anim_info = new DLGUI.AnimationInfoArg(0.2f, delay_time);
			center_window.AnimRotateX(50f, anim_info);

			//選択キャンセルか
			if(mSelectMenu.IsCancel() == false)
			{
				//キャンセルでないならロゴを隠す
				yield return new WaitForSeconds(0.35f);
				yield return StartCoroutine(SingletonMonoBehaviour<LogoManager>.Instance.HiddenMainMenuLogo());
			}

			// The center panel has the latest delay, so waiting on it ends the scene only after
			// the exit animations.
			yield return StartCoroutine(center_window.WaitAnim());
		}

		protected override IEnumerator _Terminate()
		{
			// The 3D UI camera turned on in _Initialize is turned off before either exit path.
			SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.UI_3D, false);

			//異実行の場合は選択を覚えずに終了する
			if(mForceEndFlg == true)
			{
				// The next menu then opens on SelectMenu's own index and without the logo replay.
				MemorySelectIndex = -1;
				yield break;
			}

			yield return 0;
			
			OptionRecords option_records = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();

			// Stored before branching so the next menu instance reopens on this panel.
			MemorySelectIndex = mSelectMenu.SelectIndex;

			switch (mSelectMenu.SelectIndex)
			{
				// Panel 0 also sets ADVENTURE as the game mode before opening the tutorial course
				// select.
				case 0:
				Singleton<Property>.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.ADVENTURE;
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeTutorialCourseSelect>(null, null);
				break;
				case 1:
				Singleton<Property>.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.SCORE_ATTACK;
				// Clearing ScoreAttackNew in the option records stops _InitializeScoreAttackPanel
				// from showing the New icon on later menus; case 2 does the same for adventure.
				option_records.LocksOption.ScoreAttackNew = false;

				// The saved game records decide whether score attack first goes through
				// ModeInitScoreAttack instead of the course select.
				if (SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().IsInitScoreAttack())
				{
					SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeInitScoreAttack>(null, null);
				}
				else
				{
					SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeScoreAttackCourseSelect>(null,
						SingletonMonoBehaviour<ModeManager>.Instance.EnableUICanvasPixelPerfect);
				}
				break;
				case 2:
				Singleton<Property>.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.ADVENTURE;
				option_records.LocksOption.AdventureNew = false;
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeAdventureCourseSelect>(null, null);
				break;
				case 3:
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeOptionMain>(null, null);
				break;
			}
		}
//-------------------------------------------------------------------
//-------------------------------------------------------------------
		private readonly Vector3[] StockPositionList =
		{
			new Vector3(1230f, -265.5f, 948f),
			new Vector3(1242f, -275.5f, 848f),
			new Vector3(1254f, -285.5f, 748f),
		};
//-------------------------------------------------------------------
		private bool[] mLockFlgList = new bool[2];
		/// <summary>
		/// Filled only for panels drawn locked in _InitializePanel; _Unlock calls Reset on them.
		/// Index 0 is score attack and 1 adventure, as in mLockFlgList.
		/// </summary>
		private Grayscaler[] mLockGrayscalerList = new Grayscaler[2];
//-------------------------------------------------------------------
		private class PlacementInfo 
		{
			/// <summary>
			/// Rebuilt by _RefreshPlacement: the centered panel, plus LeftGUI[k] and RightGUI[k]
			/// for the panel k+1 steps away on that side, null where none exists. For selection 0,
			/// LeftGUI is all null and RightGUI holds panels 1, 2 and 3.
			/// </summary>
			public DLGUI SelectGUI;
			public DLGUI[] LeftGUI = new DLGUI[3];
			public DLGUI[] RightGUI = new DLGUI[3];
		}

		private PlacementInfo mPlacementInfo = new PlacementInfo();
//-------------------------------------------------------------------
		private void _InitializePanel()
		{
			// Sets each mode panel locked or active from save records, picks a starting selection
			// for a freshly earned mode, then fills the tutorial progress panel; runs each time
			// the scene begins.
			GameRecords game_records = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords();
			OptionRecords option_records = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();

			//初期ロックの判定
			mLockFlgList[0] = (game_records.GetAdvParam(15011).ClearCount == 0);
            mLockFlgList[1] = (game_records.GetSaParam(10401).PlayCount == 0);

			// A played course still counts as locked while its score ranks E, so adventure needs a
			// rank other than E on course 10401.
			if (!mLockFlgList[1])
			{
				//スコアアタック未初回生成のコースはランク[E]無しの判定をする。
				GameTuningParamCource param = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamCource(10401);

				var saparam = game_records.GetSaParam(10401);
				PlayRank play_rank = param.GetScoreAttackRank((int)saparam.Score);

				mLockFlgList[1] = (PlayRank.E == play_rank)? true:false;
			}

			DLGUI select = mBaseGUI.GetGUI("SelectGroup");

			string[] window_name_list = { "ScoreAttackWindow", "AdventureWindow" };
			// These option flags turn true once _Unlock has shown the unlock, so a false entry
			// keeps the panel drawn locked even when it is earned.
			bool[] unlock_flag_list = { option_records.LocksOption.ScoreAttackLock, option_records.LocksOption.AdventureLock };
			string[] info_text_list = { "MM_ScoreLockInfo", "MM_AdventureLockInfo" };

			MultiLanguageTextManager lang_manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

			//アンロック済みのゲームモードが無いかの判定用。
			bool unlockflg = false;
			//メニューのインデックス
			int[] mode_index = { 0, 2 };

			//アンロック済みのゲームモードが無い場合最初に見つかった
			//ロックされていないモードからメニューを開始させるためのリスト
			System.Action[] func_list = 
			{
				_InitializeScoreAttackPanel,
				_InitializeAdventurePanel

			};

			foreach (int iIndex in Enumerable.Range(0, func_list.Length))
			{
				DLGUI window = select.GetGUI(window_name_list[iIndex]);

				// A panel is drawn locked while unearned or while its unlock has not been shown;
				// in the second case _BeginScene plays _Unlock, which relies on the grayscaler
				// stored here.
				if (mLockFlgList[iIndex] || !unlock_flag_list[iIndex])
				{
					window.GetGUI("LockIcon").Active = true;
					window.GetGUI("ModeInfo").Components.Text.SetText(lang_manager.GetText(info_text_list[iIndex]), false, true);
					Grayscaler grayscaler = new Grayscaler();
					grayscaler.Initialize(window.GameObject, mModeDef.MaterialList[0]);
					grayscaler.RemoveText(window.FindObject("ModeInfo").GetComponent<Text>());
					grayscaler.Grayscale(0.7f);
					mLockGrayscalerList[iIndex] = grayscaler;
				}
				else
				{
					func_list[iIndex]();
				}

				// The first mode that is earned but not yet shown as unlocked becomes the starting
				// selection. mode_index maps the two entries here to menu indices 0 and 2, not to
				// their own panel indices 1 and 2.
				if (!mLockFlgList[iIndex] && !unlock_flag_list[iIndex] && !unlockflg)
				{
					mSelectMenu.SelectIndex = mode_index[iIndex];
					unlockflg = true;
				}
			}
			// Runs whatever the lock state, since no lock flag applies to panels 0 and 3.
			_InitializeTutorial();
		}
//-------------------------------------------------------------------
		private void _InitializeTutorial()
		{
			// Totals gained stars against the maximum (star max times multiplier) over all courses
			// of adventure areas 0 and 1, and shows the ratio as a percentage and ten bars on
			// panel 0; _InitializeAdventurePanel does the same over every other area for panel 2.
			GameTuningParamAdvArea[] paramArray = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamAdvAreaTable();
			GameTuningParam gameTuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			GameRecords records = Singleton<QuestController>.Instance.GetGameRecords();
			QuestController controller = Singleton<QuestController>.Instance;
			int gained_star_num = 0;
			int max_star_num = 0;
			foreach (GameTuningParamAdvArea area in paramArray.Where(iArea => (iArea.advAreaId == 0) || (iArea.advAreaId == 1)))
			{
				foreach (GameTuningParamCource cource in gameTuningParam.GetTuningParamCourceTableOfAdvArea(area.advAreaId))
				{
					GameRecords.AdvParam adv_param = records.GetAdvParam(cource.courceId);
					gained_star_num += adv_param.GainedStarNum;
					int star_max;
					int star_mag;
					controller.GetRewardStarMaxNumAndMag(cource.courceId, out star_max, out star_mag);
					max_star_num += star_max * star_mag;
				}
			}
			// With no courses or a zero maximum the progress group is left as the prefab set it,
			// and the division below is skipped.
			if (max_star_num > 0)
			{
				// The ratio is taken in tenths of a percent and rounded up to a whole percent: 37
				// of 120 stars gives 308, which has a remainder so becomes 318, then 31%; exactly
				// 60 of 120 gives 500 and stays 50%.
				int percentage = (int)((((float)gained_star_num) / ((float)max_star_num)) * 1000f);
				if ((percentage % 10) > 0)
				{
					percentage += 10;
				}
				percentage /= 10;
				DLGUI advanced_group = mModeDef.GameObjectList[0].ToGUI().GetGUI("AdvancedGroup");
				advanced_group.Active = true;
				advanced_group.GetGUI("Per").SetText("{0}%", percentage);
				// One bar per full 10%: 31% lights bars 0 to 2, and 100% lights all ten.
				int barCount = percentage / 10;
				DLGUI bar_layout = advanced_group.GetGUI("BarGroup/Layout");
				foreach (int bar_index in Enumerable.Range(0, 10))
				{
					bar_layout.GetGUI("Bar{0}", bar_index).Active = bar_index < barCount;
				}
			}
		}
//-------------------------------------------------------------------
		private void _InitializeScoreAttackPanel()
		{
			// Averages the PlayRank values of cleared score attack courses and shows the result as
			// a rank icon once at least five are cleared, then shows the New icon while
			// ScoreAttackNew is set. Called at scene start and again by _Unlock.
			GameRecords gameRecords = Singleton<QuestController>.Instance.GetGameRecords();
			int rank_total = 0;
			int clear_count = 0;
			foreach (GameTuningParamCource cource in SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamCourceTableOfScoreAttack())
			{
				GameRecords.SAParam sa_param = gameRecords.GetSaParam(cource.courceId);
				if (sa_param.ClearCount > 0)
				{
					rank_total += (int)cource.GetScoreAttackRank((int)sa_param.Score);
					clear_count++;
				}
			}
			if (clear_count >= 5)
			{
				// Rounds half up: ranks 2, 3, 3, 4, 4 average 3.2 and show rank 3; an average of
				// 3.6 becomes 4.6 and truncates to 4.
				float average_rank = ((float)rank_total) / ((float)clear_count);
				float fraction = average_rank - ((int)average_rank);
				if (fraction >= 0.5f)
				{
					average_rank++;
				}
				DLGUI rank_icon_gui = mModeDef.GameObjectList[1].ToGUI().GetGUI("RankIcon");
				rank_icon_gui.Active = true;
				RankIcon rank_icon = rank_icon_gui.GameObject.GetComponent<RankIcon>();
				rank_icon.SetRankIcon((PlayRank)((int)average_rank));
			}
			
			OptionRecords option_records = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();
			if(option_records.LocksOption.ScoreAttackNew == true)
			{
				mModeDef.GameObjectList[1].ToGUI().GetGUI("NewIcon").Active = true;
			}
		}
//-------------------------------------------------------------------
		private void _InitializeAdventurePanel()
		{
			// Same star-percentage calculation as _InitializeTutorial, over every area except 0
			// and 1 and shown on panel 2, followed by the adventure New icon.
			GameTuningParamAdvArea[] paramArray = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamAdvAreaTable();
			GameTuningParam gameTuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			GameRecords records = Singleton<QuestController>.Instance.GetGameRecords();
			QuestController controller = Singleton<QuestController>.Instance;
			int gained_star_num = 0;
			int max_star_num = 0;
			foreach (GameTuningParamAdvArea area in paramArray.Where(iArea => (iArea.advAreaId != 0) && (iArea.advAreaId != 1)))
			{
				foreach (GameTuningParamCource cource in gameTuningParam.GetTuningParamCourceTableOfAdvArea(area.advAreaId))
				{
					GameRecords.AdvParam adv_param = records.GetAdvParam(cource.courceId);
					gained_star_num += adv_param.GainedStarNum;
					int star_max;
					int star_mag;
					controller.GetRewardStarMaxNumAndMag(cource.courceId, out star_max, out star_mag);
					max_star_num += star_max * star_mag;
				}
			}
			if (max_star_num > 0)
			{
				int percentage = (int)((((float)gained_star_num) / ((float)max_star_num)) * 1000f);
				if ((percentage % 10) > 0)
				{
					percentage += 10;
				}
				percentage /= 10;
				DLGUI advanced_group = mModeDef.GameObjectList[2].ToGUI().GetGUI("AdvancedGroup");
				advanced_group.Active = true;
				advanced_group.GetGUI("Per").SetText("{0}%", percentage);
				int barCount = percentage / 10;
				DLGUI bar_layout = advanced_group.GetGUI("BarGroup/Layout");
				foreach (int bar_index in Enumerable.Range(0, 10))
				{
					bar_layout.GetGUI("Bar{0}", bar_index).Active = bar_index < barCount;
				}
			}

			OptionRecords option_records = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();
			if(option_records.LocksOption.AdventureNew == true)
			{
				mModeDef.GameObjectList[2].ToGUI().GetGUI("NewIcon").Active = true;
			}
		}

		//-------------------------------------------------------------------
		private IEnumerator _Unlock(int iPanelIndex)
		{
			// Index 1 takes the score attack branch and any other index the adventure branch;
			// _BeginScene passes only 1 and 2.
			yield return new WaitForSeconds(0.5f);

			if (iPanelIndex == 1)
			{
				// For score attack the cursor is moved onto panel 1 first, and the loop waits
				// frame by frame until _FinishAnimation clears InvalidChange, so the effect plays
				// once the slide has ended.
				mSelectMenu.ChangeSelect(1);
				do
				{
					yield return 0;
				} while (mSelectMenu.InvalidChange);
				yield return new WaitForSeconds(0.5f);
			}

			DLGUI panel = mModeDef.GameObjectList[iPanelIndex].ToGUI();

			DLGUI lock_icon = panel.GetGUI("LockIcon");
			yield return StartCoroutine(SingletonMonoBehaviour<UIUtility>.Instance.EffectUnlock(lock_icon, new Vector3(-5.5f, -2.1f, 16f), 88f, 16f));

			// Setting the option flag marks the unlock as shown so later scenes skip it; rerunning
			// the panel setup adds the rank or progress display and New icon that were skipped
			// while the panel was locked.
			OptionRecords option_records = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();
			string label = "MM_ScoreInfo";
			if (iPanelIndex == 1)
			{
				option_records.LocksOption.ScoreAttackLock = true;
				mLockGrayscalerList[0].Reset();
				_InitializeScoreAttackPanel();
			}
			else
			{
				label = "MM_AdventureInfo";
				option_records.LocksOption.AdventureLock = true;
				mLockGrayscalerList[1].Reset();
				_InitializeAdventurePanel();
			}
			panel.GetGUI("ModeInfo").SetText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(label));

			//セーブ確認をするためのモード作成
			bool wait_flg = true;
			CreateChildMode<ModeSaveData>((iMode) =>
				   {
						wait_flg = false;
				   });
			while(wait_flg)
			{
				yield return 0;
			}
		}
//-------------------------------------------------------------------
		private void _ChangeMenuIndex(int iSelectIndex, SelectMenu iMenu)
		{
			// Set before the slide so _DecideMenu ignores OK and _Unlock keeps waiting;
			// _FinishAnimation clears it through Invoke after the animation time.
			mSelectMenu.InvalidChange = true;

			SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController().MenuSwitching(iSelectIndex);
			
			_RefreshPlacement(iSelectIndex);

			DLGUI.AnimationInfoArg anim_info = new DLGUI.AnimationInfoArg(0.2f, 0f);
			anim_info.Type = DLEasing.Type.EASING_TYPE_SINE;
			anim_info.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;
			foreach (int iIndex in Enumerable.Range(0, 4))
			{
				// placement is the signed distance from the selection: with selection 1, panel 0
				// is -1 and takes slot 0 with x negated, and panel 3 is +2 and takes slot 1. The
				// centered panel goes to (0, -20.5, 0).
				int placement = iIndex - iSelectIndex;
				Vector3 pos = Vector3.zero;

				if (placement == 0)	//中央
				{
					pos.y = -20.5f;
				}
				else
				{
					bool left = placement < 0;
					placement = Mathf.Abs(placement) - 1;
					pos = StockPositionList[placement];
					if (left)
					{
						pos.x = -pos.x;
					}
				}
				DLGUI window = mModeDef.GameObjectList[iIndex].ToGUI();
				window.AnimMove(new Vector2(pos.x, pos.y), anim_info);
				window.AnimMoveZ(pos.z, anim_info);
			}

			// Invoke calls the method by its name string, so renaming _FinishAnimation would leave
			// InvalidChange set and block deciding.
			Invoke("_FinishAnimation", anim_info.AnimationTime);

			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Select);
		}
//-------------------------------------------------------------------
		private void _DecideMenu()
		{
			// SelectIndex 1 and 2 map to mLockFlgList 0 and 1; panels 0 and 3 have no lock check.
			// OK on a locked panel returns with no sound.
			int menu_index = mSelectMenu.SelectIndex - 1;
			if (menu_index >= 0 && menu_index < 2 && mLockFlgList[menu_index])
			{
				return;
			}

			// OK pressed during a slide is dropped, not queued.
			if (!mSelectMenu.InvalidChange)
			{
				DLGUI gui = mPlacementInfo.SelectGUI;
				gui.DeleteAllAnim();
				DLGUI.AnimationInfoArg anim_info = new DLGUI.AnimationInfoArg(0.08f, 0f);
				anim_info.Type = DLEasing.Type.EASING_TYPE_QUAD;
				anim_info.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;
				// The press scales the panel to 0.85 and, with two loops in reverse-flip mode,
				// back toward full size.
				DLScaleAnimation anim = gui.AnimScale(Vector2.one, new Vector2(0.85f, 0.85f), anim_info);
				anim.EndAnimationTypeProp = DLEasingAnimationBase.EndAnimationType.END_ANIM_FRONT_PAUSE;
				anim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_COUNT;
				anim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
				anim.MaxLoopCount = 2;

				StartCoroutine(_FlashDisplay());

				SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
				End(false);
			}
		}
//-------------------------------------------------------------------
		private void _CancelMenu()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			PCE2DialogParam param = new PCE2DialogParam();
			// Choosing index 0 in the yes/no dialog opens a second message dialog, and the
			// application quits when that one is destroyed, whatever its result; any other choice
			// just closes the dialog and leaves the menu running.
			param.LayoutYesNoSelectMessage(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Dialog_GameExit1_ST"), false, 1);
			param.OnDestroyEvent = ((int iSelectIndex) =>
			{
				if (iSelectIndex == 0)
				{
					PCE2DialogParam param2 = new PCE2DialogParam();
					param2.LayoutMessage(null, SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Dialog_GameExit2_ST"));
					param2.OnDestroyEvent = ((int iEndIndex) =>
					{
						Application.Quit();
					});

					SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param2);
				}

			});

			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
		}

		//-------------------------------------------------------------------
		private void _RefreshPlacement(int iSelectIndex)
		{
			// The left and right arrays are cleared first, so no entry from an earlier
			// selection remains set.
			System.Array.Clear(mPlacementInfo.LeftGUI, 0, mPlacementInfo.LeftGUI.Length);
			// Each panel goes to LeftGUI or RightGUI at its distance minus one: with selection 2,
			// panel 0 is LeftGUI[1], panel 1 is LeftGUI[0] and panel 3 is RightGUI[0].
			System.Array.Clear(mPlacementInfo.RightGUI, 0, mPlacementInfo.RightGUI.Length);
			foreach (int iIndex in Enumerable.Range(0, 4))
			{
				DLGUI gui = mModeDef.GameObjectList[iIndex].ToGUI();
				int placement_index = iIndex - iSelectIndex;
				if (placement_index == 0)
				{
					mPlacementInfo.SelectGUI = gui;
				}
				else if (placement_index < 0)
				{
					mPlacementInfo.LeftGUI[Mathf.Abs(placement_index) - 1] = gui;
				}
				else
				{
					mPlacementInfo.RightGUI[placement_index - 1] = gui;
				}
			}

			// SetAsLastSibling moves each panel to the end of the sibling list in turn, so the
			// final order is the center, then the nearest pair, then the outer rings.
			mPlacementInfo.SelectGUI.Transform.SetAsLastSibling();
			foreach (int iIndex in Enumerable.Range(0, 3))
			{
				if (mPlacementInfo.LeftGUI[iIndex] != null)
					mPlacementInfo.LeftGUI[iIndex].Transform.SetAsLastSibling();
				if (mPlacementInfo.RightGUI[iIndex] != null)
					mPlacementInfo.RightGUI[iIndex].Transform.SetAsLastSibling();
			}
		}

		//-------------------------------------------------------------------
		private void _FinishAnimation()
		{
			// Re-enables deciding and ends the wait in _Unlock once the slide started by
			// _ChangeMenuIndex has had its animation time.
			mSelectMenu.InvalidChange = false;
		}
//-------------------------------------------------------------------
		protected override string PrefabName
		{
			// Prefab identifiers overridden from ModeDLBase.
			get { return "ModeMainMenu"; }
		}
//-------------------------------------------------------------------
		protected override string PrefabPath
		{
			get { return "Title/Prefabs/ModeMainMenu"; }
		}
	}
}
