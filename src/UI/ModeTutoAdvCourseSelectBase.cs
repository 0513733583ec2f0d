/*
 * Runs a course-select screen where courses are grouped into areas, and the tutorial and adventure
 * screens share it through mIsTutorial. _Initialize sets up the course system, lets the subclass
 * add its courses, builds the area icons and maps input: L1/R1 step areas, OK/CANCEL decide or
 * leave, and the d-pad goes to _MoveCourse. _BeginScene restores the last chosen course from saved
 * options, then fades in. The L1/R1 handlers use mAreaSelectMenu, which is only assigned in
 * _InitializeSelect during _BeginScene. _Terminate either returns to the main menu or writes the
 * course settings and starts the game mode. Subclasses supply movement through _MoveVertical and
 * _MoveHorizontal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HumanInput;
using DORLABEX;
using Maze;

namespace UI
{
	public class ModeTutoAdvCourseSelectBase : ModeDLBase
	{
		/// <summary>
		/// Holds the selected area and course indices and per-course info, and subclasses read and
		/// drive it too.
		/// </summary>
		protected	TutoAdvCourseSelectSystem	mCourseSelectSystem		= null;
		/// <summary>
		/// Chooses which remembered course ID is read and written, and whether _Terminate sets
		/// practice and difficulty.
		/// </summary>
		protected	bool						mIsTutorial				= true;

		private		SelectMenu					mAreaSelectMenu			= null;
		/// <summary>
		/// Icons of the shown areas in area order, so a list index equals an area index.
		/// </summary>
		private		List<DLGUI>					mAreaSelectorGUIList	= new List<DLGUI>();
		/// <summary>
		/// Course index restored from saved options, used only for the first ChangeArea in
		/// _InitializeSelect.
		/// </summary>
		private		int							mSelectCourseIndex		= 0;


		public ModeTutoAdvCourseSelectBase() : base()
		{
		}

		protected override IEnumerator _Initialize()
		{
			// Music that is already playing carries on rather than restarting.
			if ( !SingletonMonoBehaviour< SoundManager >.Instance.IsPlayingBGM() )
			{
				SingletonMonoBehaviour< SoundManager >.Instance.Play( BGMTagEnum.BGMTag.Entrance );
			}

			// Order matters: the subclass adds areas to the system in _InitializeCourse, and
			// _InitializeGUI reads AreaVal, which counts them.
			_InitializeSystem();
			_InitializeCourse();
			_InitializeGUI();

			mRepeatInputProcMap.Add( SystemInputLabel.L1, () =>
			{
				mAreaSelectMenu.Prev();
			});
			mRepeatInputProcMap.Add( SystemInputLabel.R1, () =>
			{
				mAreaSelectMenu.Next();
			});

			mRepeatInputProcMap.Add( SystemInputLabel.OK, () =>
			{
				_Decide();
			});
			mRepeatInputProcMap.Add( SystemInputLabel.CANCEL, () =>
			{
				_Cancel();
			});

			// _MoveCourse codes run clockwise from up: 0 up, 1 right, 2 down, 3 left.
			mRepeatInputProcMap.Add( SystemInputLabel.UP, () =>
			{
				_MoveCourse( 0 );
			});
			mRepeatInputProcMap.Add( SystemInputLabel.RIGHT, () =>
			{
				_MoveCourse( 1 );
			});
			mRepeatInputProcMap.Add( SystemInputLabel.DOWN, () =>
			{
				_MoveCourse( 2 );
			});
			mRepeatInputProcMap.Add( SystemInputLabel.LEFT, () =>
			{
				_MoveCourse( 3 );
			});

			yield return null;
		}

		protected override IEnumerator _BeginScene()
		{
			_InitializeSelect();

			yield return StartCoroutine( _FadeInFilter( 0.4f ) );
		}

		protected override IEnumerator _EndScene()
		{
			yield return null;
		}

		protected override IEnumerator _Terminate()
		{
			// A forced end skips every transition, including the settings writes.
			if ( mForceEndFlg )
			{
				yield break;
			}

			// _Cancel marked the menu cancelled, so the player goes back to the main menu.
			if ( mAreaSelectMenu.IsCancel() )
			{
				SingletonMonoBehaviour< ModeManager >.Instance.CreateMode<ModeMainMenu>();
			}
			else
			{
				GameTuningParamCource	param	= mCourseSelectSystem.GetSelectCourseInfo().Course;
				
				Singleton< Property >.Instance.GameSetting.AdventureSetting.SetCourceId( param.courceId );
				SingletonMonoBehaviour< ModeManager >.Instance.CreateMode<ModeGame>();
				
				SingletonMonoBehaviour< SoundManager >.Instance.Stop();
				SingletonMonoBehaviour< UIUtility >.Instance.SetShowWait( true );


				if (!mIsTutorial)
				{
					// A course never played uses the last difficulty picked in options, otherwise
					// its own stored one; 0 means practice, and the setting stores difficulty
					// minus one, so 3 gives SetDifficulty(2) and 0 gives practice with 0.
					GameRecords.AdvParam	adv_param			= Singleton< QuestController >.Instance.GetGameRecords().GetAdvParam( param.courceId );
					OptionRecords			option_records		= SingletonMonoBehaviour< Framework >.Instance.currentUserProfile.saveProperty.GetOptionRecords();
					int						difficulty			= ( adv_param.PlayCount == 0 ) ? option_records.MemoryOption.LastSelectDifficult : adv_param.Difficulty;
					bool					practice			= ( difficulty == 0 );

					// For this area and rule pair practice is forced off and 0 is raised to 1, so
					// SetDifficulty receives 0 rather than a practice run.
					if ( param.advAreaId == 7 && param.gameRule == 2001 )
					{
						practice	= false;

						if ( difficulty == 0 )
						{
							difficulty	= 1;
						}
					}

					Singleton< Property >.Instance.GameSetting.AdventureSetting.SetPractice( practice );
					Singleton< Property >.Instance.GameSetting.AdventureSetting.SetDifficulty( practice ? 0 : ( difficulty - 1 ) );
				}
			}

			yield return null;
		}

		protected virtual void _InitializeCourse()
		{
		}

		protected virtual void _RefreshSelect()
		{
			// Only the current area's icon shows its Select child; all others show None.
			foreach ( int index in Enumerable.Range( 0, mAreaSelectorGUIList.Count ) )
			{
				mAreaSelectorGUIList[index].GetGUI( "None" ).Active		= ( index != mAreaSelectMenu.SelectIndex );
				mAreaSelectorGUIList[index].GetGUI( "Select" ).Active	= ( index == mAreaSelectMenu.SelectIndex );
			}

			int	area_index	= mAreaSelectMenu.SelectIndex;

			// Grays the bottom-right decide prompt for a locked course, matching _Decide, which
			// ignores locked courses.
			if ( mCourseSelectSystem.GetCourseInfo( area_index, mCourseSelectSystem.SelectCourseIndex ).Lock )
			{
				mButtonDisplay.GrayscaleText( ButtonDisplayPosition.BOTTOM_RIGHT, 0.3f );
			}
			else
			{
				mButtonDisplay.ResetGrayscaleText( ButtonDisplayPosition.BOTTOM_RIGHT );
			}
		}

		/// <summary>
		/// Returns the new course index, or -1 for no course move; the base has no vertical
		/// movement.
		/// </summary>
		protected virtual int _MoveVertical( bool iUpFlg )
		{
			return -1;
		}

		protected virtual int _MoveHorizontal( bool iLeftFlg )
		{
			return -1;
		}

		/// <summary>
		/// Added to the area index when choosing the skybox menu view.
		/// </summary>
		protected virtual int _GetSkyboxOffset()
		{
			return	0;
		}

		/// <summary>
		/// Runs after an area change fades back in and before input is enabled again.
		/// </summary>
		protected virtual IEnumerator _CheckEffect()
		{
			yield return null;
		}

		/// <summary>
		/// Used by subclasses; it sets the menu index itself, then animates. Input stays off until
		/// the coroutine ends.
		/// </summary>
		protected void _ChangeArea( int iSelectIndex )
		{
			EnableInputFlg		= false;
			
			int	prev_select_index	= mAreaSelectMenu.SelectIndex;
			mAreaSelectMenu.SelectIndex	= iSelectIndex;

			StartCoroutine( _ChangeArea( prev_select_index, iSelectIndex ) );
		}

		/// <summary>
		/// Listener for the area menu; SelectMenu calls it before it updates SelectIndex, so
		/// iMenu.SelectIndex is still the area being left. A null menu is treated as previous index -1.
		/// </summary>
		private void _ChangeArea( int iSelectIndex, SelectMenu iMenu )
		{
			EnableInputFlg		= false;
			
			int	prev_select_index	= ( iMenu != null ) ? iMenu.SelectIndex : -1;

			StartCoroutine( _ChangeArea( prev_select_index, iSelectIndex ) );
		}

		/// <summary>
		/// Fades the course system out over 0.3s, switches the skybox, places the course, then
		/// fades back in. Moving to a higher area lands on its first course; moving back, or to the
		/// same area, lands on its last. So going from area 2 to area 1 with 4 courses selects
		/// course 3.
		/// </summary>
		private IEnumerator _ChangeArea( int iPrevSelectIndex, int iSelectIndex )
		{
			SingletonMonoBehaviour< SoundManager >.Instance.Play( CommonSETagEnum.CommonSETag.Select );

			DLGUI	gui	= mCourseSelectSystem.gameObject.ToGUI();

			gui.DeleteAllAnim();
			gui.AnimFade( 0.0f, new DLGUI.AnimationInfoArg( 0.3f, 0.0f ) );

			yield return StartCoroutine( gui.WaitAnim() );

			SingletonMonoBehaviour< Framework >.Instance.GetSkyboxController().MenuSwitching( iSelectIndex + _GetSkyboxOffset() );

			int	course_index	= ( iPrevSelectIndex < iSelectIndex ) ? 0 : mCourseSelectSystem.GetCourseVal( iSelectIndex ) - 1;

			mCourseSelectSystem.ChangeArea( iSelectIndex, course_index );
			mCourseSelectSystem.ResetFramePosition();
			_RefreshSelect();

			gui.AnimFade( 1.0f, new DLGUI.AnimationInfoArg( 0.3f, 0.0f ) );

			yield return StartCoroutine( gui.WaitAnim() );

			yield return StartCoroutine( _CheckEffect() );

			EnableInputFlg		= true;
		}

		/// <summary>
		/// A locked course does nothing, with no sound. Otherwise the course ID is remembered under
		/// the tutorial or adventure key for _InitializeSelect next time.
		/// </summary>
		private void _Decide()
		{
			if ( !mCourseSelectSystem.GetSelectCourseInfo().Lock )
			{
				mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT);
				SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

				mFadeOutFlg = true;
				End(false);

				mCourseSelectSystem.PlayDecideFrameAnimation();

				OptionRecords.Memory	memory	= SingletonMonoBehaviour< Framework >.Instance.currentUserProfile.saveProperty.GetOptionRecords().MemoryOption;
				GameTuningParamCource	param	= mCourseSelectSystem.GetSelectCourseInfo().Course;

				if ( mIsTutorial )
				{
					memory.LastSelectTutorialCourseID	= param.courceId;
				}
				else
				{
					memory.LastSelectAdventureCourseID	= param.courceId;
				}
			}
		}

		private void _Cancel()
		{
			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);
			// Marks the menu cancelled, which _Terminate checks to pick the main-menu path.
			mAreaSelectMenu.Cancel();

			End(false);
		}

		private void _MoveCourse( int iMoveStatus )
		{
			int	select_index	= -1;

			switch ( iMoveStatus )
			{
			case 0:
				select_index	= _MoveVertical( true );
				break;
			case 1:
				select_index	= _MoveHorizontal( false );
				break;
			case 2:
				select_index	= _MoveVertical( false );
				break;
			case 3:
				select_index	= _MoveHorizontal( true );
				break;
			}
			// -1 also comes back when a subclass started an area change instead, so the course is
			// not moved twice.
			if ( select_index != -1 )
			{
				SingletonMonoBehaviour< SoundManager >.Instance.Play( CommonSETagEnum.CommonSETag.menu_wa );

				mCourseSelectSystem.ChangeCourse( select_index );
				mCourseSelectSystem.MoveFrame( 0.2f );
				_RefreshSelect();
			}
		}

		private void _InitializeSystem()
		{
			Singleton< Property >.Instance.GameSetting.GetGameModeSetting().Reset();

			mCourseSelectSystem			= mBaseObject.FindObject( "TutoAdvCourseSelectSystem" ).GetComponent< TutoAdvCourseSelectSystem >();
			mCourseSelectSystem.Initialize();
		}

		private void _InitializeGUI()
		{
			int	area_val	= mCourseSelectSystem.AreaVal;

			DLGUI	area_group	= mBaseGUI.GetGUI( "AreaGroup" );

			// There are six icon slots; only the first AreaVal are shown and tracked, so areas
			// past six get no icon.
			foreach ( int index in Enumerable.Range( 0, 6 ) )
			{
				DLGUI	icon	= area_group.GetGUI( "Icon{0}", index );

				icon.Active		= ( index < area_val );

				if ( icon.Active )
				{
					icon.GetGUI( "None" ).Active	= true;
					icon.GetGUI( "Select" ).Active	= false;

					mAreaSelectorGUIList.Add( icon );
				}
			}
		}

		/// <summary>
		/// Falls back to area 0, course 0 when no ID is remembered, the lookup gives null, or the
		/// area or course is not in the system.
		/// </summary>
		private void _InitializeSelect()
		{
			OptionRecords.Memory	memory	= SingletonMonoBehaviour< Framework >.Instance.currentUserProfile.saveProperty.GetOptionRecords().MemoryOption;
			int						prev_id	= -1;

			if ( mIsTutorial )
			{
				prev_id	= memory.LastSelectTutorialCourseID;
			}
			else
			{
				prev_id	= memory.LastSelectAdventureCourseID;
			}

			GameTuningParamCource	param		= ( prev_id != -1 ) ? SingletonMonoBehaviour< Framework >.Instance.GetGameTuningParam().GetTuningParamCource( prev_id ) : null;
			int						area_index	= 0;

			mSelectCourseIndex	= 0;

			if ( param != null )
			{
				int		index			= mCourseSelectSystem.GetAreaIndex( param.advAreaId );

				if ( index != -1 )
				{
					int	course_index	= mCourseSelectSystem.GetCourseIndex( index, prev_id );

					if ( course_index != -1 )
					{
						area_index		= index;
						mSelectCourseIndex	= course_index;
					}
				}
			}

			mAreaSelectMenu				= mBaseObject.FindObject( "AreaGroup" ).GetComponent< SelectMenu >();
			mAreaSelectMenu.MenuVal		= mCourseSelectSystem.AreaVal;
			mAreaSelectMenu.SelectIndex	= area_index;
			mAreaSelectMenu.OnChangeSelect.AddListener( _ChangeArea );

			// Places the initial course directly, without the fade that _ChangeArea uses.
			mCourseSelectSystem.ChangeArea( area_index, mSelectCourseIndex );
			mCourseSelectSystem.ResetFramePosition();
			SingletonMonoBehaviour< Framework >.Instance.GetSkyboxController().MenuSwitching( area_index + _GetSkyboxOffset() );

			_RefreshSelect();
		}
	}
}
