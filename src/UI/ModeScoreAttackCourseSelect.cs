/*
 * Runs the score-attack course selection screen, a grid of 4 rows by 10 columns. A highlight frame
 * and an information panel follow the selected cell. Input goes through the callbacks in
 * mRepeatInputProcMap, which SetupInput installs. Each closing action sets mEndStatus and calls
 * End, and _EndScene and _Terminate then read mEndStatus to choose the next mode. Moving the
 * selection fades mInfomation out toward the move direction, while _Update slides mMoveInfomation
 * in from the other side and then hands display back to mInfomation. A rank request blocks input,
 * and mForceTermSuspendFlg stays set while a request or error dialog is pending.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORLABEX;
using UI.ScoreAttack;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
	public class ModeScoreAttackCourseSelect : ModeDLBase
	{
		CourseSelectMap mCourseSelectMap;
		CourseSelectInfomation mInfomation;
		CourseSelectInfomation mMoveInfomation;
		PCE2Ranking mRanking;

		/// <summary>
		/// Stays -1 until an action chooses how to end: 0 is cancel to the main menu, 1 is the
		/// scoreboard and 2 is starting the game.
		/// </summary>
		int mEndStatus = -1;
		/// <summary>
		/// Selected row (0..3) and column (0..9); _Terminate treats row 3 as practice.
		/// </summary>
		int mSelectRow;
		int mSelectColumn;
		/// <summary>
		/// Set by _FadeDisplayInfo when the outgoing panel starts fading; _Update clears it after
		/// sliding mMoveInfomation in.
		/// </summary>
		bool mJumpDisplayInfoFlg;
		/// <summary>
		/// Direction code of the latest move: 0 from UP, 1 from RIGHT, 2 from DOWN, 3 from LEFT,
		/// and -1 when none is pending.
		/// </summary>
		int mLastJumpDirection;
		/// <summary>
		/// Resting position of the information panel; both panels are returned to it after every
		/// transition.
		/// </summary>
		Vector2 mInfomationBasePosition;
		BlurDummy mBlurDummy;

		DLGUI mFrame;

		public ModeScoreAttackCourseSelect()
		{
		}

		protected override string PrefabName
		{
			get
			{
				return "ModeScoreAttackCourseSelect";
			}
		}

		protected override string PrefabPath
		{
			get
			{
				return "Score/CourseSelect/Prefabs/ModeScoreCourseSelect";
			}
		}

		protected override IEnumerator _Initialize()
		{
			TextExtension.ClearStringList();

			// Starts the entrance BGM only when nothing is playing, so a track already running is
			// not restarted.
			if (!SoundManager.Instance.IsPlayingBGM())
			{
				SoundManager.Instance.Play(BGMTagEnum.BGMTag.Entrance, true);
			}

			yield return 0;

			mCourseSelectMap = mBaseGUI.FindObject("CourseGroup").GetComponent<CourseSelectMap>();
			mCourseSelectMap.Initialize();

			mInfomation = mBaseGUI.FindObject("InfomationGroup").GetComponent <CourseSelectInfomation>();
			mInfomation.Initialize(mModeDef.MaterialList[0]);

			mMoveInfomation = mBaseGUI.FindObject("MoveInfomationGroup").GetComponent<CourseSelectInfomation>();
			mMoveInfomation.Initialize(mModeDef.MaterialList[0]);

			// The ranking helper gets its own GameObject, which _EndScene destroys; its errors are
			// shown through _ShowError.
			var obj = new GameObject("PCE2Ranking");
			mRanking = obj.AddComponent<PCE2Ranking>();
			mRanking.SetShowErrorFunc(_ShowError);

			// Scans all 40 cells to collect each distinct thumbnail id for both panels and to
			// reselect the saved course. If no cell matches, the selection stays at row 0, column
			// 0; if several match, the last one scanned wins.
			var thumbnail_id_list = new HashSet<int>();
			var option = Framework.Instance.currentUserProfile.saveProperty.GetOptionRecords().MemoryOption;
			var prev_id = option.LastSelecScoreCourseID;
			foreach (var iRowIndex in Enumerable.Range(0, 4))
			{
				foreach (var iColumnIndex in Enumerable.Range(0, 10))
				{
					var course_info = mCourseSelectMap.GetCourseInfo(iRowIndex, iColumnIndex);
					if (!thumbnail_id_list.Contains(course_info.Param.saThumbnailId))
					{
						thumbnail_id_list.Add(course_info.Param.saThumbnailId);
					}
					if (course_info.Param.courceId == prev_id)
					{
						mSelectColumn = iColumnIndex;
						mSelectRow = iRowIndex;
					}
				}
			}
			mInfomation.LoadThumbnailMap(thumbnail_id_list);
			mMoveInfomation.LoadThumbnailMap(thumbnail_id_list);

			var icon_gui = mCourseSelectMap.GetIconGUI(mSelectRow, mSelectColumn);

			mFrame = mBaseGUI.GetGUI("CourseGroup/Frame");
			var scaler = mFrame.FindObject("Image").GetComponent<KickScaler>();
			scaler.Play(0.1f, new Vector2(1.1f, 1.1f));
			mBlurDummy = mFrame.GameObject.GetComponent<BlurDummy>();
			// The frame sits 0.5 units below the icon's anchored position; _MoveFrame and
			// _FadeFrame use the same offset.
			var pos = icon_gui.RectTransform.anchoredPosition;
			pos.y = pos.y - 0.5f;
			mFrame.RectTransform.anchoredPosition = pos;

			mInfomation.Refresh(mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn));
			mMoveInfomation.Refresh(mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn));

			// Read after Refresh so the base matches the panel's laid-out position.
			mInfomationBasePosition = mInfomation.GetGUI().GetPosition();

			// The skybox index is column + 1, so column 0 selects 1 and column 9 selects 10;
			// _MoveCourse uses the same mapping.
			Framework.Instance.GetSkyboxController().MenuSwitching(mSelectColumn + 1);

			var uiCanvas = CanvasManager.Instance.FindCanvas(PCE2Canvas.CanvasType.UI);
			if (uiCanvas != null)
			{
				uiCanvas.pixelPerfect = false;
			}

			SetupInput();

			// Clears any leftover replay type and resets the game mode setting before a course is
			// picked.
			Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.NONE;
			Singleton<Property>.Instance.GameSetting.GetGameModeSetting().Reset();
		}

		protected override IEnumerator _BeginScene()
		{
			// Greys the buttons for the restored cell before the screen fades in, then plays the
			// unlock effect once the screen is fully visible.
			_RefreshButton();
			yield return StartCoroutine(_FadeInFilter(0.4f));
			mBaseGUI.SetAlpha(1.0f);
			yield return StartCoroutine(mCourseSelectMap.EffectUnlock());
		}

		bool mCancelFlg;
		bool mSignedOutFlg;
		/// <summary>
		/// True while a rank request or an error dialog is in progress.
		/// </summary>
		bool mForceTermSuspendFlg;

		protected override void _Update()
		{
			base._Update();

			// A pending cancel is handled only when no rank request or error dialog holds the
			// screen.
			if (mCancelFlg && !mForceTermSuspendFlg)
			{
				mCancelFlg = false;
				End(false);
				return;
			}

			if (mJumpDisplayInfoFlg)
			{
				// While any direction is still held, the incoming panel waits. Repeated moves only
				// update mLastJumpDirection, so the slide-in uses the direction of the last move
				// once the key is released.
				if (IsLevel(HumanInput.SystemInputLabel.UP)
				|| IsLevel(HumanInput.SystemInputLabel.RIGHT)
				|| IsLevel(HumanInput.SystemInputLabel.DOWN)
				|| IsLevel(HumanInput.SystemInputLabel.LEFT))
				{
					return;
				}
				// The incoming panel shows the current cell; its rank stays hidden while an update
				// is running.
				mMoveInfomation.Refresh(mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn));
				if (mRankUpdating)
				{
					mMoveInfomation._HideRank();
				}
				var move_gui = mMoveInfomation.gameObject.ToGUI();
				var fade_info = new DORLABEX.DLGUI.AnimationInfoArg(0.15f, 0.0f);
				move_gui.DeleteAllAnim();
				move_gui.SetAlpha(0.0f);
				var move_anim = move_gui.AnimFade(1.0f, fade_info);

				// The panel starts 200 units on the side opposite the move and slides to the base
				// position over 0.15 s. For example, with a base y of 0, an UP move (0) starts it
				// at y -200 and raises it to 0.
				move_gui.SetPosition(mInfomationBasePosition);
				switch (mLastJumpDirection)
				{
				case 0:
					move_gui.SetPositionY(move_gui.GetPositionY() - 200.0f);
					break;
				case 2:
					move_gui.SetPositionY(move_gui.GetPositionY() + 200.0f);
					break;
				case 1:
					move_gui.SetPositionX(move_gui.GetPositionX() - 200.0f);
					break;
				case 3:
					move_gui.SetPositionX(move_gui.GetPositionX() + 200.0f);
					break;
				default:
					break;
				}

				move_gui.AnimMove(mInfomationBasePosition, fade_info);

				// When the fade-in ends, mMoveInfomation is hidden and mInfomation is put back at
				// full alpha and base position with the same course, so it is again the panel the
				// next move fades out.
				move_anim.FinishAnimation.AddListener(
					(iAnim) => {
						iAnim.IgnoreApplyTarget = true;
						move_gui.SetAlpha(0.0f);

						var free_gui = mInfomation.gameObject.ToGUI();
						free_gui.SetAlpha(1.0f);
						free_gui.SetPosition(mInfomationBasePosition);
						mInfomation.Refresh(mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn));
						if (mRankUpdating)
						{
							mInfomation._HideRank();
						}
					}
				);

				mJumpDisplayInfoFlg = false;
				mLastJumpDirection = -1;
				return;
			}
		}

		protected override IEnumerator _EndScene()
		{
			// Fades out only when leaving to start the game (status 2).
			mFadeOutFlg = (mEndStatus == 2);
			Destroy(mRanking.gameObject);
			mRanking = null;
			yield return 0;
		}

		protected override IEnumerator _Terminate()
		{
			// No next mode is created after a forced end or a sign-out.
			if (mForceEndFlg || mSignedOutFlg)
			{
				yield break;
			}
			if (mEndStatus == 0)
			{
				// メインメニューへ
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeMainMenu>();
			}
			else
			{
				var course = mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn);
				Singleton<Property>.Instance.GameSetting.ScoreAttackSetting.SetCourceId(course.Param.courceId);
				// Row 3 of the grid runs the course as practice.
				if (mSelectRow == 3)
				{
					Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetPractice(true);
				}
				else
				{
					Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetPractice(false);
				}
				var option = Framework.Instance.currentUserProfile.saveProperty.GetOptionRecords().MemoryOption;
				// Stores the course so _Initialize reselects it on the next visit.
				option.LastSelecScoreCourseID = course.Param.courceId;
				if (mEndStatus == 1)
				{
					var scoreboard = SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeScoreBoard>();
					// Tells the scoreboard to return to this screen.
					scoreboard.JumpMode = ModeScoreBoard.JumpModeLabel.ScoreAttackCourseSelect;
				}
				else
				{
					// Status 2 starts the game, stops the sound and shows the wait indicator.
					SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeGame>();
					SingletonMonoBehaviour<SoundManager>.Instance.Stop();
					SingletonMonoBehaviour<UIUtility>.Instance.SetShowWait(true);
				}
			}
			yield return 0;
		}

		void SetupInput()
		{
			// リピート対象を設定
			mRepeatInputProcMap.Clear();
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.UP, () => { _MoveMode(true); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.DOWN, () => { _MoveMode(false); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.LEFT, () => { _MoveCourse(false); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RIGHT, () => { _MoveCourse(true); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { _CancelCourse(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { _JumpScoreBoard(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RL, () => { _BeginUpdateRank(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { _DecideCourse(); });
		}

		void _MoveMode(bool iNextFlg)
		{
			// A step past either end goes through Loop over 0..3 and uses a fade, while a step to
			// a neighbour slides the frame.
			var next = mSelectRow + (iNextFlg ? 1 : -1);
			if (next < 0 || next >= 4)
			{
				next = next.Loop(0, 3);
				_FadeFrame(next, mSelectColumn);
			}
			else
			{
				_MoveFrame(next, mSelectColumn);
			}

			SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.Select);
			// Called before mSelectRow changes, so the outgoing panel is refreshed with the cell
			// being left; _Update later shows the new cell.
			_FadeDisplayInfo(iNextFlg ? 0 : 2);
			mSelectRow = next;

			_RefreshButton();
		}

		void _MoveCourse(bool iNextFlg)
		{
			var next = mSelectColumn + (iNextFlg ? 1 : -1);
			// Same as _MoveMode for columns 0..9, using direction codes 1 (RIGHT) and 3 (LEFT),
			// and it also switches the skybox.
			if (next < 0 || next >= 10)
			{
				next = next.Loop(0, 9);
				_FadeFrame(mSelectRow, next);
			}
			else
			{
				_MoveFrame(mSelectRow, next);
			}

			SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.Select);
			_FadeDisplayInfo(iNextFlg ? 1 : 3);
			mSelectColumn = next;

			_RefreshButton();

			var skybox_cont = Framework.Instance.GetSkyboxController();
			skybox_cont.MenuSwitching(mSelectColumn + 1);
		}

		void _MoveFrame(int iRowIndex, int iColumnIndex)
		{
			// Cancels any running frame animation, such as a fade from _FadeFrame, and forces full
			// alpha before the 0.03 s slide.
			mFrame.DeleteAllAnim();
			mFrame.SetAlpha(1.0f);
			var dlgui = mCourseSelectMap.GetIconGUI(iRowIndex, iColumnIndex);
			var pos = dlgui.RectTransform.anchoredPosition;
			pos.y = pos.y - 0.5f;
			mFrame.AnimMove(
				pos,
				new DORLABEX.DLGUI.AnimationInfoArg(0.03f, 0.0f)
			);
		}

		void _FadeFrame(int iRowIndex, int iColumnIndex)
		{
			// mSelectRow and mSelectColumn still hold the cell being left, so its own Frame child
			// fades out over 0.1 s. Meanwhile mFrame snaps to the new cell and fades in over 0.2
			// s.
			var prev = mCourseSelectMap.GetIconGUI(mSelectRow, mSelectColumn);
			var prev_frame = prev.GetGUI("Frame");
			prev_frame.Active = true;
			prev_frame.DeleteAllAnim();
			prev_frame.AnimFade(1.0f, 0.0f, new DORLABEX.DLGUI.AnimationInfoArg(0.1f, 0.0f));

			mFrame.DeleteAllAnim();
			var next = mCourseSelectMap.GetIconGUI(iRowIndex, iColumnIndex);
			var pos = next.RectTransform.anchoredPosition;
			pos.y = pos.y - 0.5f;
			mFrame.SetPosition(pos);
			// The blur is refreshed after the frame has changed position.
			if (mBlurDummy != null)
			{
				mBlurDummy.Refresh();
			}
			mFrame.AnimFade(0.0f, 1.0f, new DORLABEX.DLGUI.AnimationInfoArg(0.2f, 0.0f));
		}

		void _FadeDisplayInfo(int iDirection)
		{
			// The direction is recorded even during a pending transition, so _Update uses the
			// latest one.
			mLastJumpDirection = iDirection;

			// Only the first move of a transition fades the panel out.
			if (mJumpDisplayInfoFlg)
			{
				return;
			}
			mJumpDisplayInfoFlg = true;
			var free_gui = mInfomation.gameObject.ToGUI();
			var fade_info = new DORLABEX.DLGUI.AnimationInfoArg(0.15f, 0.0f);
			free_gui.DeleteAllAnim();
			free_gui.SetAlpha(1.0f);
			free_gui.AnimFade(0.0f, fade_info);

			free_gui.SetPosition(mInfomationBasePosition);
			// The outgoing panel drifts 30 units toward the move while fading to 0 over 0.15 s.
			var jumpSize = 30.0f;
			switch (iDirection)
			{
			case 0:
				free_gui.AnimMoveY(free_gui.GetPositionY() + jumpSize, fade_info);
				break;
			case 2:
				free_gui.AnimMoveY(free_gui.GetPositionY() - jumpSize, fade_info);
				break;
			case 1:
				free_gui.AnimMoveX(free_gui.GetPositionX() + jumpSize, fade_info);
				break;
			case 3:
				free_gui.AnimMoveX(free_gui.GetPositionX() - jumpSize, fade_info);
				break;
			default:
				break;
			}
			mInfomation.Refresh(mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn));
		}

		void _RefreshButton()
		{
			// The greyed buttons mirror the action guards. TOP_UP (scoreboard) is greyed for
			// practice or locked courses, TOP_DOWN (rank update) also for new courses, and
			// BOTTOM_RIGHT (start) only for locked courses.
			var course_info = mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn);

			if (_IsPractice() || course_info.Lock)
			{
				mButtonDisplay.GrayscaleText(ButtonDisplayPosition.TOP_UP, 0.4f);
			}
			else
			{
				mButtonDisplay.ResetGrayscaleText(ButtonDisplayPosition.TOP_UP);
			}

			if (_IsPractice() || course_info.Lock || course_info.New)
			{
				mButtonDisplay.GrayscaleText(ButtonDisplayPosition.TOP_DOWN, 0.4f);
			}
			else
			{
				mButtonDisplay.ResetGrayscaleText(ButtonDisplayPosition.TOP_DOWN);
			}

			if (course_info.Lock)
			{
				mButtonDisplay.GrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT, 0.4f);
			}
			else
			{
				mButtonDisplay.ResetGrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT);
			}
		}

		bool _IsPractice()
		{
			var course_info = mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn);
			// Practice is decided by the course parameter's row index rather than by mSelectRow.
			return (course_info.Param.saRowIdx == 3);
		}

		void _DecideCourse()
		{
			var course_info = mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn);
			// Nothing happens for a missing or locked course.
			if (course_info == null || course_info.Param == null || course_info.Lock)
			{
				return;
			}
			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT);
			SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
			mEndStatus = 2;
			End(false);
			// The frame starts its decide animation after End is requested.
			PlayDecideFrameAnimation();
		}

		void _JumpScoreBoard()
		{
			var course_info = mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn);
			if (_IsPractice() || course_info.Lock)
			{
				return;
			}
			if (course_info.Param == null || course_info.Lock)
			{
				return;
			}
			mButtonDisplay.Decide(ButtonDisplayPosition.TOP_UP);
			SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
			mEndStatus = 1;
			End(false);
			PlayDecideFrameAnimation();
		}

		bool mRankUpdating;
		void _BeginUpdateRank()
		{
			var course_info = mCourseSelectMap.GetCourseInfo(mSelectRow, mSelectColumn);
			// Rank updates need a course that is not practice, not locked and not new.
			if (_IsPractice() || course_info.Lock || course_info.New)
			{
				return;
			}
			SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			StartCoroutine(_UpdateRank(course_info));
		}

		IEnumerator _UpdateRank(CourseInfo courseInfo)
		{
			mRankUpdating = true;
			// Clears all input until the update finishes; SetupInput then restores it.
			mRepeatInputProcMap.Clear();

			mInfomation._ShowRankLoadingIcon();
			mMoveInfomation._ShowRankLoadingIcon();
			mInfomation._HideRank();
			mButtonDisplay.Decide(ButtonDisplayPosition.TOP_DOWN);
			yield return StartCoroutine(_UpdateRankMain(courseInfo));
			mInfomation._HideRankLoadingIcon();
			mMoveInfomation._HideRankLoadingIcon();
			mInfomation.Refresh(courseInfo);
			SetupInput();
			mRankUpdating = false;
		}

		IEnumerator _UpdateRankMain(CourseInfo courseInfo)
		{
			mRanking.Log("RequestGetOwnRank PreErrorCheck");
			// Checks for errors before any request; on an error it shows the dialog and stops.
			yield return StartCoroutine(mRanking.CheckPreErrorCoroutine(false));
			if (mRanking.GetErrorReason() != GaltaRio.ErrorService.ErrorReason.None)
			{
				mRanking.Log("RequestGetOwnRank PreErrorCheck -> Error");
				yield return StartCoroutine(mRanking.ShowError());
				yield break;
			}
			mRanking.Log("RequestGetOwnRank PreErrorCheck -> OK");

			var ranking = Framework.Instance.currentUserProfile.Ranking;
			// The callbacks store the rank and clear wait_flg. myRank stays 0 on an error or a
			// null result.
			bool wait_flg = true;
			var courseId = courseInfo.Param.courceId;
			var myRank = 0;
			mRanking.SetErrorMessage(null);

			MisaRel.BaseRanking.gotOwnRank got_own_rank = (iInfo) =>
			{
				mRanking.Log("RequestGetOwnRank -> gotOwnRank");
				if (iInfo != null)
				{
					myRank = iInfo.Rank;
				}
				wait_flg = false;
			};
			MisaRel.BaseRanking.getOwnRankError error = (iMessage) =>
			{
				mRanking.Log("RequestGetOwnRank -> getOwnRankError");
				mRanking.SetErrorMessage(iMessage);
				wait_flg = false;
			};
			mForceTermSuspendFlg = true;
			ranking.GotOwnRank += got_own_rank;
			ranking.GetOwnRankError += error;
			mRanking.Log("RequestGetOwnRank");
			// The loop waits only while the request's return value, or later a callback, leaves
			// wait_flg true.
			wait_flg = ranking.RequestGetOwnRank(courseId);
			while (wait_flg)
			{
				yield return 0;
			}
			// Unsubscribes so later events from the shared ranking object do not reach these
			// closures.
			ranking.GotOwnRank -= got_own_rank;
			ranking.GetOwnRankError -= error;
			mForceTermSuspendFlg = false;

			if (mSignedOutFlg)
			{
				yield break;
			}

			if (mRanking.CheckPostError(false))
			{
				yield return StartCoroutine(mRanking.ShowError());
				yield break;
			}

			// A changed positive rank is saved, with the old value kept in PrevRank. RankingUpper
			// is set when the course was unranked before or the rank number fell: 12 to 5 gives
			// true, 0 to 30 gives true and 5 to 12 gives false. ModeSaveData then runs as a child
			// mode, and its callback ends the wait.
			if (myRank > 0)
			{
				var game_record = Framework.Instance.currentUserProfile.saveProperty.GetGameRecords().GetSaParam(courseId);
				if (myRank != game_record.Rank)
				{
					game_record.PrevRank = game_record.Rank;
					game_record.Rank = myRank;
					courseInfo.Ranking = myRank;
					courseInfo.RankingUpper = (game_record.Rank > 0 && game_record.PrevRank <= 0) || (game_record.Rank < game_record.PrevRank);
					wait_flg = true;
					CreateChildMode<ModeSaveData>((mode) => { wait_flg = false; });
					while (wait_flg)
					{
						yield return null;
					}
				}
			}
			else
			{
				// A rank of 0 is saved the same way when it differs, but it is never marked as an
				// improvement.
				var game_record = Framework.Instance.currentUserProfile.saveProperty.GetGameRecords().GetSaParam(courseId);
				if (myRank != game_record.Rank)
				{
					game_record.PrevRank = game_record.Rank;
					game_record.Rank = myRank;
					courseInfo.Ranking = myRank;
					courseInfo.RankingUpper = false;
					wait_flg = true;
					CreateChildMode<ModeSaveData>((mode) => { wait_flg = false; });
					while (wait_flg)
					{
						yield return null;
					}
				}
			}
		}

		public void PlayDecideFrameAnimation()
		{
			// Scales the frame to half size over 0.05 s with quad ease-out, looping indefinitely
			// until the screen ends.
			var decide_info = new DLGUI.AnimationInfoArg(0.05f, 0.0f);
			decide_info.Type = DLEasing.Type.EASING_TYPE_QUAD;
			decide_info.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;

			var decide_anim = mFrame.AnimScale(new Vector2(0.5f, 0.5f), decide_info);
			decide_anim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_INFINITY;
			decide_anim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
		}

		void _CancelCourse()
		{
			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
			mEndStatus = 0;
			End(true);
		}

		IEnumerator _ShowError(string msg)
		{
			// The flag holds a pending cancel back until the dialog closes.
			mForceTermSuspendFlg = true;

			PCE2DialogParam param = new PCE2DialogParam();
			param.LayoutMessage(null, msg);
			PCE2DialogWindow window = DialogManager.Instance.ShowDialog(param);
			yield return StartCoroutine(window.WaitHidden());

			mForceTermSuspendFlg = false;
		}

		public override void NotifySignedOut()
		{
		}
	}
}
