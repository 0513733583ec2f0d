/*
 * Drives the result screen shown after an adventure course. It sorts the finished run into one of
 * four mission kinds, spawns the matching mission-system prefab and sets up the buttons for that
 * kind. It then animates check marks, fail marks and newly earned stars. _Initialize reads quest
 * and game state through _InitializeData, creates the mission system and calls one per-kind setup
 * that fills the button labels and input handlers; _BeginScene then starts _AnimationProcess. A
 * button press while that animation runs only skips it to its end state, so a second press is
 * needed to act. The chosen button sets mGameEndFlg and mRestartStatus, which _Terminate turns
 * into ModeManager events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORLABEX;

namespace UI
{
	public class ModeAdventureResult : ModeDLBase
	{
		//	ゲームパラメータ
		private GameTuningParamCource		mCourseParam = null;			// コースパラメータ

		/// <summary>
		/// Mission kind picked by _InitializeData: 0 for a mission, 3 for a course whose gameRule
		/// is 2001, 1 for the TIME rule, 2 for the BOSS rule. It is both the index into
		/// mModeDef.PrefabList and the switch value in _Initialize, and stays -1 when no branch
		/// matches.
		/// </summary>
		private int					mModeStatus = -1;
		/// <summary>
		/// -1 means no restart. Retry, Practice and Challenge set 0 and Cancel sets 1, and
		/// _Terminate sends the value as restartFrom in a RestartGame event.
		/// </summary>
		private int					mRestartStatus = -1;

		/// <summary>
		/// For missions this is the mission check result; otherwise it is the game result. It
		/// decides which buttons each per-kind setup offers.
		/// </summary>
		private bool				mClearFlg = false;
		
		/// <summary>
		/// Star counts before and after this run; their difference is the number of new stars
		/// animated. For example, before 1 and after 3 animates star slots 1 and 2.
		/// </summary>
		private int					mBeforeStarVal = 0;
		private int					mAfterStarVal = 0;

		/// <summary>
		/// Star total shown by the mission system with the new stars subtracted, so that
		/// _StarCountAnimation can add them back one per arriving star.
		/// </summary>
		private int					mBaseStarVal = 0;

		/// <summary>
		/// Set by Cancel and Next; _Terminate then sends an OutGame GAME_END event.
		/// </summary>
		private bool				mGameEndFlg = false;
		/// <summary>
		/// True when only the SingleText label is shown; _DecideButton uses it to pick which label
		/// blinks.
		/// </summary>
		private bool				mDisplayButtonSingleFlg = true;

		/// <summary>
		/// Number of result slots, and how many of them from index 0 get a check mark; the
		/// remaining slots up to mCheckVal get a fail mark.
		/// </summary>
		private int					mCheckVal = 0;
		private int					mSuccessCheckVal = 0;

		private MissionSystemBase	mMissionSystem = null;

		/// <summary>
		/// Non-null while the result animation runs; every button handler tests it to decide
		/// between skipping and acting.
		/// </summary>
		private Coroutine			mAnimationCoroutine = null;
		/// <summary>
		/// Set when the Challenge label with its star icons is shown; _OnClickChallenge then blinks
		/// the star group as well.
		/// </summary>
		private bool				mStarGroupCheckFlg = false;
		/// <summary>
		/// Clones made by _StarCountAnimation, destroyed by _CancelAnimation when the animation is
		/// skipped.
		/// </summary>
		protected List<GameObject>	mCloneStarList = new List<GameObject>();

		//---------------------------------------------------------------------
		/// <summary>
		/// 初期化処理
		/// </summary>
		protected override IEnumerator _Initialize()
		{
			// The result screen is built only in normal play. In replay mode only the left button
			// text is cleared, and _BeginScene ends the mode at once.
			if(Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.NONE)
			{
				//	ゲームパラメータの初期化
				_InitializeData();

				mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { _OnClickCancel(); });

				// _InitializeData must run first because mModeStatus selects the prefab. The
				// mission system must exist before the per-kind setup, since the limit and score
				// setups cast and configure it.
				yield return StartCoroutine(_CreateMissionSystem());

				switch(mModeStatus)
				{
				case 0:
					_InitializeTutorialMission();
					break;

				case 1:
					_InitializeDifficultMission();
					break;

				case 2:
					_InitializeBossMission();
					break;
				
				case 3:
					_InitializeScoreMission();
					break;
				}

				yield return 0;
			}
			else
			{
				mModeDef.LeftButton = string.Empty;
			}
		}

		/// <summary>
		/// 開始演出処理
		/// </summary>
		protected override IEnumerator _BeginScene()
		{
			if(Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.NONE)
			{
				// A hint is offered only for a mission whose goal has a non-empty hint; the
				// bottom-centre text blinks and RL opens it.
				if(Singleton<QuestController>.Instance.IsMission() &&
				   !string.IsNullOrEmpty(Singleton<QuestController>.Instance.GetMissionGoal().GetHint()))
				{
					mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_CENTER, 0.7f);

					mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RL, () => { _ShowHint(); });
				}

				mBaseGUI.SetAlpha(1.0f);
				yield return 0;

				// The handle is kept so button presses can detect a running animation and skip it.
				mAnimationCoroutine = StartCoroutine(_AnimationProcess());
			}
			else
			{
				End(false);
			}
		}

		/// <summary>
		/// 終了演出処理
		/// </summary>
		protected override IEnumerator _EndScene()
		{
			mButtonDisplay.Reset();

			// In replay no button sets the fade-out flag, so it is set here.
			if(Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.NONE)
			{
				yield return 0;
			}
			else
			{
				mFadeOutFlg = true;
			}
		}

		/// <summary>
		/// 破棄処理
		/// </summary>
		protected override IEnumerator _Terminate()
		{
			mButtonDisplay.Reset();
			// A forced end skips every notification below.
			if(mForceEndFlg)
			{
				yield break;
			}
			yield return 0;

			// The GAME_END event is independent of the second event. Cancel therefore sends
			// GAME_END followed by RestartGame with restartFrom 1, Next sends GAME_END followed by
			// ResultEnd, and Retry sends only RestartGame with 0.
			if(Singleton<Property>.Instance.ReplayParam.IsReplayMode() || mGameEndFlg)
			{
				ModeManager.SEventParam notify_event = new ModeManager.SEventParam();
				notify_event.type = ModeManager.EventType.OutGame;
				notify_event.outgameMessage = OutGameMessage.GAME_END;
				SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref notify_event);
			}
			if(mRestartStatus != -1)
			{
				ModeManager.SEventParam notify_event = new ModeManager.SEventParam();
				notify_event.type = ModeManager.EventType.RestartGame;
				notify_event.restartFrom = mRestartStatus;
				SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref notify_event);
			}
			else
			{
				ModeManager.SEventParam notify_event = new ModeManager.SEventParam();
				notify_event.type = ModeManager.EventType.ResultEnd;
				SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref notify_event);
			}
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// ゲームパラメータの初期化
		/// </summary>
		private void _InitializeData()
		{
			//	コース情報
			int course_id = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
			// Course tuning data for the course currently being played; its gameRule, courceId and
			// advAreaId drive the branches below.
			mCourseParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamCource(course_id);

			QuestController quest_controller = Singleton<QuestController>.Instance;

			//	モードの特定
			if(quest_controller.IsMission())
			{
				// The order of tests matters: a mission takes precedence over the 2001 game rule,
				// which takes precedence over the TIME and BOSS rules.
				mModeStatus = 0;
			}
			else
			if(mCourseParam.gameRule == 2001)
			{
				mModeStatus = 3;
			}
			else
			if(quest_controller.GetRuleId() == QuestController.ReceivedRule.TIME)
			{
				mModeStatus = 1;
			}
			else
			if(quest_controller.GetRuleId() == QuestController.ReceivedRule.BOSS)
			{
				mModeStatus = 2;
			}

			//	スターの査定
			mBeforeStarVal = quest_controller.GetBeforeStarNum();
			mAfterStarVal = quest_controller.GetLastGainedStarNum();

			//	クリアしているか？
			if(quest_controller.IsMission())
			{
				mClearFlg = quest_controller.CheckMission() == QuestController.CheckRet.SUCCEED;
			}
			else
			{
				mClearFlg = (GameFramework.Instance.GetGameResult() == GameFramework.GameResult.CLEARED);
			}

			//	数値情報
			mCheckVal = 1;
			// One slot by default, overwritten by the tutorial and boss setups. Success is the
			// quest result for the last value, clamped at 0, so a negative result gives no check
			// marks; a failed run gives 0.
			mSuccessCheckVal = mClearFlg ? Mathf.Max(0, quest_controller.GetResult(quest_controller.GetLastValue())) : 0;
		}

		/// <summary>
		/// ミッションシステムの生成
		/// </summary>
		private IEnumerator _CreateMissionSystem()
		{
			// Instantiates the prefab selected by mModeStatus under the base GUI and waits one
			// frame before fetching and initializing its component.
			GameObject system_obj = Instantiate(mModeDef.PrefabList[mModeStatus]);
			system_obj.name = "MissionSystem";
			mBaseGUI.AddChild(system_obj);
			yield return 0;

			mMissionSystem = system_obj.GetComponent<MissionSystemBase>();
			mMissionSystem.Initialize(mCourseParam);

			// The shown total is rolled back by the stars gained this run. For example, a shown
			// value of 10 with before 1 and after 3 gives 8, and the count animation later raises
			// it back to 10.
			mBaseStarVal = mMissionSystem.DisplayStarVal;
			int dif_star_val = mAfterStarVal - mBeforeStarVal;
			if(dif_star_val > 0)
			{
				mBaseStarVal -= dif_star_val;
				mMissionSystem.DisplayStarVal = mBaseStarVal;
			}
		}

		/// <summary>
		/// 初期化処理(チュートリアルクエスト)
		/// </summary>
		private void _InitializeTutorialMission()
		{
			MultiLanguageTextManager language_mng = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
			string right_text = string.Empty;
			// Retry is always the left label on RU; a right label and the OK handler exist only
			// when the run is cleared.
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { _OnClickRetry(); });

			if(mClearFlg)
			{
				// Course 16007 always shows OK. Course 15011 shows Next only once its clear count
				// exceeds 1. Any other course shows Next, and both labels call _OnClickNext.
				if(mCourseParam.courceId == 16007)
				{
					right_text = "Button_OK";
				}
				else
				if(mCourseParam.courceId == 15011)
				{
					GameRecords game_record = Singleton<QuestController>.Instance.GetGameRecords();
					GameRecords.AdvParam adv_param = game_record.GetAdvParam(mCourseParam.courceId);
					if(adv_param != null && adv_param.ClearCount > 1)
					{
						right_text = "Button_Next";
					}
					else
					{
						right_text = "Button_OK";
					}
				}
				else
				{
					right_text = "Button_Next";
				}
				right_text = language_mng.GetText(right_text);
				mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { _OnClickNext(); });
			}

			// When not cleared, right_text stays empty, so _SetButtonText shows Retry alone in the
			// single-label layout.
			_SetButtonText(language_mng.GetText("Button_Retry"), right_text);

			//	数値情報
			XMLScript.MissionGoal mission_goal = Singleton<QuestController>.Instance.GetMissionGoal();
			if(!string.IsNullOrEmpty(mission_goal.GetHint()))
			{
				mModeDef.CenterButton = "Button_Hint";
			}
			// One slot per goal expression, with checks up to the current expression index. For
			// example, 3 expressions and index 2 give two check marks and one fail mark.
			mCheckVal = mission_goal.Expressions.Length;
			mSuccessCheckVal = Singleton<QuestController>.Instance.GetExpressionIndex();
		}

		/// <summary>
		/// 初期化処理(リミットクエスト)
		/// </summary>
		private void _InitializeDifficultMission()
		{
			//	矢印の出現処理
			DifficultMissionSystem dif_mission_system = mMissionSystem as DifficultMissionSystem;
			if(dif_mission_system != null)
			{
				// Updates are stopped and the arrow is set to difficulty + 1, or 0 in practice, so
				// difficulty 0 maps to arrow 1.
				dif_mission_system.UpdateSystemFlg = false;

				int dif_index = Singleton<Property>.Instance.GameSetting.AdventureSetting.IsPractice() ? 0 : Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty() + 1;
				dif_mission_system.SetDifficult(dif_index, true);
				dif_mission_system.ClearArrow();
			}

			MultiLanguageTextManager language_mng = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
			string left_text = string.Empty;
			string right_text = string.Empty;

			bool practice_flg = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice();
			int star_num = 1;
			if(mClearFlg)
			{
				int dif_index = Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty();
				// After a clear, a Challenge offer appears in practice or below difficulty 2. At
				// difficulty 2 or higher only Next is offered, as a single label.
				if(practice_flg || dif_index < 2)
				{
					// The padding leaves room for the star icons after the word. star_num counts
					// stars: practice gives 2 spaces and 1 star, difficulty 0 gives 4 spaces and 2
					// stars, and difficulty 1 gives 6 spaces and 3 stars.
					string star_space = "  ";
					if(!practice_flg)
					{
						foreach(int i in Enumerable.Range(0, dif_index + 1))
						{
							star_space += "  ";
							++star_num;
						}
					}
					left_text = language_mng.GetText("Button_Challenge") + star_space;

					mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { _OnClickChallenge(); });
					// In practice there is no Next, so Challenge is shown as a single label.
					if(!practice_flg)
					{
						right_text += language_mng.GetText("Button_Next");
						mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { _OnClickNext(); });
					}

					mStarGroupCheckFlg = true;
				}
				else
				{
					left_text = language_mng.GetText("Button_Next");

					mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { _OnClickNext(); });
				}
			}
			else
			{
				// A failure offers Retry, plus Practice unless the run already was practice.
				left_text = language_mng.GetText("Button_Retry");
				mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { _OnClickRetry(); });
				if(!practice_flg)
				{
					right_text += language_mng.GetText("Button_Practice");
					mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { _OnClickPractice(); });
				}
			}
			_SetButtonText(left_text, right_text);

			//	数値情報
			if(mClearFlg)
			{
				// The single slot gets a check only on a clear; otherwise the 0 from
				// _InitializeData stays.
				mSuccessCheckVal = 1;
			}

			// The star layout is placed just after the bare Challenge word, measured on TestText
			// without the padding spaces. In practice the single label is centred, so its left
			// edge is half the spare width, and the star layout sits the word width on from there,
			// minus 15. Otherwise it sits at the left label plus the word width plus 5.
			if(mStarGroupCheckFlg)
			{
				DLGUI parent = mBaseGUI.GetGUI("CommonGroup/NextGroup");
				float pos_x = 0.0f;

				DLGUI test_text = parent.GetGUI("TestText");
				test_text.Components.Text.SetText(language_mng.GetText("Button_Challenge"));
				if(practice_flg)
				{
					DLGUI single_text = parent.GetGUI("SingleText");
					float single_text_width = single_text.GetWidth();
					pos_x = (single_text_width - single_text.Components.Text.preferredWidth) / 2.0f + test_text.Components.Text.preferredWidth - 15.0f;
				}
				else
				{
					DLGUI multi_left = parent.GetGUI("MultiText/Left");
					pos_x = multi_left.GetPositionX() + test_text.Components.Text.preferredWidth + 5.0f;
				}
				DLGUI star_layout = parent.GetGUI("StarGroup/Layout");
				star_layout.Active = true;
				star_layout.SetPositionX(pos_x);

				// Shows the first star_num of the three star icons.
				foreach(int i in Enumerable.Range(0, 3))
				{
					star_layout.GetGUI("Star{0}", i).Active = i < star_num;
				}
			}
		}

		/// <summary>
		/// 初期化処理(ボスクエスト)
		/// </summary>
		private void _InitializeBossMission()
		{
			MultiLanguageTextManager language_mng = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
			// Retry is always on RU. A clear adds Next, but only outside advAreaId 7 and after
			// more than one clear; otherwise it adds OK, and both call _OnClickNext.
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { _OnClickRetry(); });
			string right_text = string.Empty;

			if(mClearFlg)
			{
				GameRecords game_record = Singleton<QuestController>.Instance.GetGameRecords();
				GameRecords.AdvParam adv_param = game_record.GetAdvParam(mCourseParam.courceId);
				if(mCourseParam.advAreaId != 7 && adv_param != null && adv_param.ClearCount > 1)
				{
					right_text += language_mng.GetText("Button_Next");
				}
				else
				{
					right_text += language_mng.GetText("Button_OK");
				}
				mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { _OnClickNext(); });
			}

			// The boss kind then uses three result slots, with the success count taken from
			// _InitializeData.
			_SetButtonText(language_mng.GetText("Button_Retry"), right_text);

			//	数値情報
			mCheckVal = 3;
		}

		/// <summary>
		/// 初期化処理(スコアクエスト)
		/// </summary>
		private void _InitializeScoreMission()
		{
			//	矢印の出現処理
			ScoreMissionSystem score_mission_system = mMissionSystem as ScoreMissionSystem;
			if(score_mission_system != null)
			{
				score_mission_system.UpdateSystemFlg = false;

				GameRecords game_record = Singleton<QuestController>.Instance.GetGameRecords();
				// The arrow position comes from the recorded Difficulty for this course, minus 1.
				score_mission_system.SetTime(game_record.GetAdvParam(mCourseParam.courceId).Difficulty-1, true);
				score_mission_system.ClearArrow();
			}

			MultiLanguageTextManager language_mng = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
			string left_text = string.Empty;
			string right_text = string.Empty;
			int star_num = 1;
			// This follows the same star logic as the limit kind but without practice. OK is bound
			// to Next on every clear, and a failure offers Retry only.
			if(mClearFlg)
			{
				int dif_index = Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty();
				if(dif_index < 2)
				{
					string star_space = "  ";
					foreach(int i in Enumerable.Range(0, dif_index + 1))
					{
						star_space += "  ";
						++star_num;
					}

					left_text = language_mng.GetText("Button_Challenge") + star_space;
					mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { _OnClickChallenge(); });
					right_text += language_mng.GetText("Button_Next");
					mStarGroupCheckFlg = true;
				}
				else
				{
					left_text = language_mng.GetText("Button_Next");
				}
				mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { _OnClickNext(); });
			}
			else
			{
				left_text = language_mng.GetText("Button_Retry");
				mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { _OnClickRetry(); });
			}
			_SetButtonText(left_text, right_text);

			// Next is always on the right whenever the star flag is set here, so the multi-label
			// position is used.
			if(mStarGroupCheckFlg)
			{
				DLGUI parent = mBaseGUI.GetGUI("CommonGroup/NextGroup");

				DLGUI test_text = parent.GetGUI("TestText");
				test_text.Components.Text.SetText(language_mng.GetText("Button_Challenge"));
				DLGUI multi_left = parent.GetGUI("MultiText/Left");
				float pos_x = multi_left.GetPositionX() + test_text.Components.Text.preferredWidth + 5.0f;
				DLGUI star_layout = parent.GetGUI("StarGroup/Layout");
				star_layout.Active = true;
				star_layout.SetPositionX(pos_x);

				foreach(int i in Enumerable.Range(0, 3))
				{
					star_layout.GetGUI("Star{0}", i).Active = i < star_num;
				}
			}
		}

		/// <summary>
		/// An empty right text gives the single label showing the left text. Otherwise Left, Sep
		/// and Right are laid out as one group centred in MultiText. For example, width 400 and
		/// widths 120, 20 and 100 give space 80, with Left at 80, Sep at 200 and Right at 220.
		/// </summary>
		private void _SetButtonText(string iLeftText, string iRightText)
		{
			if(string.IsNullOrEmpty(iRightText))
			{
				DLGUI button_gui = mBaseGUI.GetGUI("CommonGroup/NextGroup/SingleText");
				button_gui.Active = true;
				button_gui.Components.Text.SetText(iLeftText);
				mDisplayButtonSingleFlg = true;
			}
			else
			{
				DLGUI button_gui = mBaseGUI.GetGUI("CommonGroup/NextGroup/MultiText");
				button_gui.Active = true;

				DLGUI[] text_gui_list = new DLGUI[] { button_gui.GetGUI("Left"), button_gui.GetGUI("Sep"), button_gui.GetGUI("Right") };
				text_gui_list[0].Components.Text.SetText(iLeftText);
				text_gui_list[2].Components.Text.SetText(iRightText);

				float jsonWidth = button_gui.GetWidth();

				float[] textWidthList = new float[] { text_gui_list[0].Components.Text.preferredWidth, text_gui_list[1].GetWidth(), text_gui_list[2].Components.Text.preferredWidth };

				float totalTextWidth = textWidthList[0] + textWidthList[1] + textWidthList[2];

				float space = (jsonWidth - totalTextWidth) / 2f;

				text_gui_list[0].SetPositionX(space);
				text_gui_list[1].SetPositionX(space + textWidthList[0]);
				text_gui_list[2].SetPositionX(text_gui_list[1].GetPositionX() + textWidthList[1]);

				mDisplayButtonSingleFlg = false;
			}
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// ボタンが押された時の処理(放棄)
		/// </summary>
		private void _OnClickCancel()
		{
			// A press during the animation only skips to its end; the next press acts.
			if(mAnimationCoroutine != null)
			{
				_CancelAnimation();
				return;
			}
			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);

			mGameEndFlg = true;
			// Restart status 1 combined with the game-end flag makes _Terminate send both GAME_END
			// and RestartGame.
			mRestartStatus = 1;
			mFadeOutFlg = true;
			End(true);
		}

		/// <summary>
		/// ボタンが押された時の処理(次へ)
		/// </summary>
		private void _OnClickNext()
		{
			if(mAnimationCoroutine != null)
			{
				_CancelAnimation();
				return;
			}
			// Blinks the right label, or the single label when only one is shown.
			_DecideButton(false);
			mGameEndFlg = true;
			mFadeOutFlg = true;
			End(false);
		}

		/// <summary>
		/// ボタンが押された時の処理(リトライ)
		/// </summary>
		private void _OnClickRetry()
		{
			if(mAnimationCoroutine != null)
			{
				_CancelAnimation();
				return;
			}
			_DecideButton(true);

			// No fade or game-end flag is set, so _Terminate sends only RestartGame with 0.
			mRestartStatus = 0;
			End(false);
		}

		/// <summary>
		/// ボタンが押された時の処理(練習)
		/// </summary>
		private void _OnClickPractice()
		{
			if(mAnimationCoroutine != null)
			{
				_CancelAnimation();
				return;
			}
			// Switches to practice at difficulty 0 before the restart.
			Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetPractice(true);
			Singleton<Property>.Instance.GameSetting.AdventureSetting.SetDifficulty(0);
			_DecideButton(false);
			mRestartStatus = 0;
			End(false);
		}

		/// <summary>
		/// ボタンが押された時の処理(チャレンジ)
		/// </summary>
		private void _OnClickChallenge()
		{
			if(mAnimationCoroutine != null)
			{
				_CancelAnimation();
				return;
			}
			// Leaving practice restarts at difficulty 0. Otherwise difficulty rises by one, capped
			// so that 2 never increases, for example from 1 to 2.
			if(Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice())
			{
				Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetPractice(false);
				Singleton<Property>.Instance.GameSetting.AdventureSetting.SetDifficulty(0);
			}
			else
			{
				int dif_index = Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty();
				if(dif_index < 2)
				{
					Singleton<Property>.Instance.GameSetting.AdventureSetting.SetDifficulty(dif_index + 1);
				}
			}
			_DecideButton(true);
			if(mStarGroupCheckFlg)
			{
				GameObject star_group = mBaseGUI.FindObject("CommonGroup/NextGroup/StarGroup");
				SingletonMonoBehaviour<UIUtility>.Instance.BlinkGameObject(3, 0.033f, star_group);
			}

			mRestartStatus = 0;
			End(false);
		}

		/// <summary>
		/// Picks SingleText, or MultiText/Left or MultiText/Right, matching the layout chosen by
		/// _SetButtonText, then blinks it and plays the decide sound.
		/// </summary>
		private void _DecideButton(bool iLeftButtonFlg)
		{
			DLGUI button_gui = mBaseGUI.GetGUI("CommonGroup/NextGroup");
			string path = "SingleText";
			if(!mDisplayButtonSingleFlg)
			{
				path = "MultiText/";
				path += iLeftButtonFlg ? "Left" : "Right";
			}

			SingletonMonoBehaviour<UIUtility>.Instance.BlinkGameObject(3, 0.033f, button_gui.FindObject(path));
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT_CENTER);
		}

		private void _ShowHint()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			// The HUD is hidden while the hint child mode is open; the close callback restores the
			// HUD and the blinking hint text.
			CreateChildMode<ModeShowHint>((iMode) => {
				if(GameFramework.Instance.GetHudControll() != null)
				{
					GameFramework.Instance.GetHudControll().IsShow = true;
				}
				_ReplaceButtonDisplayText();
				mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_CENTER, 0.7f);
			});

			if(GameFramework.Instance.GetHudControll() != null)
			{
				GameFramework.Instance.GetHudControll().IsShow = false;
			}
		}

		/// <summary>
		/// 結果表示処理
		/// </summary>
		private IEnumerator _AnimationProcess()
		{
			// Runs checks, then star pop-ins, then star transfer, one after another. Clearing the
			// handle at the end lets buttons act directly.
			yield return new WaitForSeconds(1.0f);
			yield return StartCoroutine(_CheckAnimation());
			yield return StartCoroutine(_StarAnimation());
			yield return StartCoroutine(_StarCountAnimation());
			mAnimationCoroutine = null;
		}

		/// <summary>
		/// チェック結果の表示処理
		/// </summary>
		private IEnumerator _CheckAnimation()
		{
			//	チェックの表示
			foreach(int iIndex in Enumerable.Range(0, mSuccessCheckVal))
			{
				// Check marks cover indexes below the smaller of mSuccessCheckVal and mCheckVal,
				// and fail marks fill from mSuccessCheckVal up to mCheckVal. For example, 3 slots
				// with 1 success give a check on 0 and fails on 1 and 2.
				if(iIndex >= mCheckVal)
				{
					break;
				}

				mMissionSystem.GetMissionItem(iIndex).ShowCheckMark(0.3f);

				yield return new WaitForSeconds(0.5f);
			}

			//	バッテンの表示
			for(int iIndex = mSuccessCheckVal; iIndex < mCheckVal; iIndex++)
			{
				mMissionSystem.GetMissionItem(iIndex).ShowFailedMark(0.3f);

				yield return new WaitForSeconds(0.5f);
			}
		}

		/// <summary>
		/// スターの結果表示処理
		/// </summary>
		private IEnumerator _StarAnimation()
		{
			int display_star_val = mAfterStarVal - mBeforeStarVal;
			if(display_star_val > 0)
			{
				// A different sound plays when the new count is 3 or 6.
				if(mAfterStarVal == 3 ||
				   mAfterStarVal == 6)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Get_Star2);
				}
				else
				{
					SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Get_Star1);
				}

				DLGUI.AnimationInfoArg anim_info = new DLGUI.AnimationInfoArg(0.35f, 0.0f);

				DLGUI last_gui = null;
				DLGUI course_star_group = mMissionSystem.gameObject.ToGUI().GetGUI("Window/CourseStarGroup");
				// Each new star slot scales from 3.5 down to 1 while spinning a full turn, and
				// _FinishStarAnimation shows its New mark when the spin ends. All slots start
				// together with the same timing, so waiting on the last one covers them all.
				foreach(int iIndex in Enumerable.Range(mBeforeStarVal, display_star_val))
				{
					DLGUI star_gui = course_star_group.GetGUI("Star{0}", iIndex);
					DLGUI many_gui = star_gui.GetGUI("Get");
					many_gui.Active = true;
					many_gui.SetScale(Vector2.one * 3.5f);
					many_gui.AnimScale(Vector2.one, anim_info);
					_FinishStarAnimation(star_gui, many_gui.AnimRotateZ(360.0f, anim_info));
					last_gui = many_gui;
				}

				if(last_gui != null)
				{
					yield return StartCoroutine(last_gui.WaitAnim());
				}

				yield return new WaitForSeconds(0.8f);
			}
		}

		private void _FinishStarAnimation(DLGUI iStarGUI, DLRotateZAnimation iAnimation)
		{
			iAnimation.FinishAnimation.AddListener(iAnim =>
			{
				iStarGUI.GetGUI("New").Active = true;
			});
		}

		/// <summary>
		/// 獲得スター数の移動アニメーション処理
		/// </summary>
		private IEnumerator _StarCountAnimation()
		{
			int display_star_val = mAfterStarVal - mBeforeStarVal;
			if(display_star_val > 0)
			{
				DLGUI window = mMissionSystem.gameObject.ToGUI().GetGUI("Window");
				DLGUI parent = window.GetGUI("SumStarGroup");
				Vector2 target_pos = parent.GetGUI("Star").GetPosition();

				DLGUI course_star_group = window.GetGUI("CourseStarGroup");
				DLGUI.AnimationInfoArg x_move_anim = new DLGUI.AnimationInfoArg(0.8f, 0.0f, DLEasing.Type.EASING_TYPE_QUAD, DLEasing.InOutType.EASING_INOUT_TYPE_IN);
				DLGUI.AnimationInfoArg linear_anim = new DLGUI.AnimationInfoArg(0.8f, 0.0f);

				int count = 0;
				// Each new star is cloned under SumStarGroup and flown to its Star position while
				// shrinking to 0.4, with starts 0.6 s apart. On each arrival a sound plays and the
				// shared count raises the shown total by one above mBaseStarVal, then
				// _FinishCloneStarAnimation hides the clone.
				foreach(int iIndex in Enumerable.Range(mBeforeStarVal, display_star_val))
				{
					DLGUI star_gui = course_star_group.GetGUI("Star{0}/Get", iIndex);
					GameObject clone_star_obj = Instantiate(star_gui.GameObject);
					clone_star_obj.name = "CloneGetStar" + iIndex.ToString();
					clone_star_obj.SetParent(parent.GameObject);
					mCloneStarList.Add(clone_star_obj);

					DLGUI gui = clone_star_obj.ToGUI();
					gui.SetRootPosition(star_gui.GetRootPosition());
					gui.SetScale(Vector2.one);
					gui.SetSize(star_gui.GetSize());
					gui.SetRotate(star_gui.GetRotate());
					gui.AnimMoveX(target_pos.x, x_move_anim);
					gui.AnimMoveY(target_pos.y, linear_anim);
					DLScaleAnimation anim = gui.AnimScale(new Vector2(0.4f, 0.4f), linear_anim);
					anim.FinishAnimation.AddListener(iAnim =>
					{
						SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Star_Stock);
						++count;
						mMissionSystem.DisplayStarVal = mBaseStarVal + count;
					});
					_FinishCloneStarAnimation(gui, anim);

					yield return new WaitForSeconds(0.6f);
				}

				yield return new WaitForSeconds(1.0f);
			}
		}

		private void _FinishCloneStarAnimation(DLGUI iCloneGUI, DLScaleAnimation iAnimation)
		{
			iAnimation.FinishAnimation.AddListener(iAnim =>
			{
				iCloneGUI.Active = false;
			});
		}

		/// <summary>
		/// アニメーションを中止する処理
		/// </summary>
		private void _CancelAnimation()
		{
			if(mAnimationCoroutine != null)
			{
				// StopAllCoroutines ends the whole animation chain, and the end state is then
				// applied instantly. Marks are shown with zero duration, new stars are reset to
				// scale 1 and rotation 0 with New shown, clones are removed, and the total is set
				// to its final value.
				StopAllCoroutines();
				mAnimationCoroutine = null;

				//	チェックの表示
				foreach(int iIndex in Enumerable.Range(0, mSuccessCheckVal))
				{
					if(iIndex >= mCheckVal)
					{
						break;
					}

					mMissionSystem.GetMissionItem(iIndex).ShowCheckMark(0.0f);
				}

				//	バッテンの表示
				for(int iIndex = mSuccessCheckVal; iIndex < mCheckVal; iIndex++)
				{
					mMissionSystem.GetMissionItem(iIndex).ShowFailedMark(0.0f);
				}

				//	スター演出
				int display_star_val = mAfterStarVal - mBeforeStarVal;
				if(display_star_val > 0)
				{
					DLGUI course_star_group = mMissionSystem.gameObject.ToGUI().GetGUI("Window/CourseStarGroup");

					foreach(int iIndex in Enumerable.Range(mBeforeStarVal, display_star_val))
					{
						DLGUI star_gui = course_star_group.GetGUI("Star{0}", iIndex);
						DLGUI many_gui = star_gui.GetGUI("Get");
						many_gui.Active = true;
						many_gui.DeleteAllAnim();
						many_gui.SetScale(Vector2.one);
						many_gui.SetRotateZ(0.0f);
						star_gui.GetGUI("New").Active = true;
					}
				}

				mCloneStarList.ForEach(iClone => Destroy(iClone));
				mCloneStarList.Clear();

				if(display_star_val > 0)
				{
					mMissionSystem.DisplayStarVal = mBaseStarVal + display_star_val;
				}
			}
		}

		/// <summary>
		/// Prefab name and resource path this mode loads its UI from.
		/// </summary>
		protected override string PrefabName
		{
			get { return "ModeAdventureResult"; }
		}

		protected override string PrefabPath
		{
			get { return "Adventure/Result/Prefabs/ModeAdventureResult"; }
		}
	}
}
