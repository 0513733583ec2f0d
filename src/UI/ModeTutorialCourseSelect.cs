/*
 * Lays out the tutorial courses of areas 0 and 1 as one evenly spaced row per area and draws lines
 * between icons and toward neighbouring areas. Left and right move along the row and cross into
 * the adjacent area at either end. Up and down do nothing, since _MoveVertical is not overridden.
 * mIsTutorial keeps its base value of true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORLABEX;
using Maze;

namespace UI
{
	public class ModeTutorialCourseSelect : ModeTutoAdvCourseSelectBase
	{
		/// <summary>
		/// Horizontal inset on each side of a row. ICON_Y_POSITION is the shared height of icons
		/// and lines.
		/// </summary>
		private	const	float	ICON_FIELD_MARGIN	= 128.0f;
		private	const	float	ICON_Y_POSITION		= 246.0f;


		/// <summary>
		/// [0] leads off the left edge toward the previous area, [1] toward the next;
		/// _RefreshSelect hides them at the first and last area.
		/// </summary>
		private	DLGUI[]			mAreaConnetLineGUIList	= new DLGUI[ 2 ];


		public ModeTutorialCourseSelect() : base()
		{
		}

		protected override string PrefabName					{ get { return "ModeTutorialCourseSelect"; } }
		protected override string PrefabPath					{ get { return "Adventure/CourseSelect/Prefabs/ModeTutorialCourseSelect"; } }

		protected override IEnumerator _BeginScene()
		{
			yield return StartCoroutine( base._BeginScene() );

			mBaseGUI.SetAlpha( 1.0f );
		}

		/// <summary>
		/// Icons must be added to the system first, since the lines read course counts and icon
		/// objects.
		/// </summary>
		protected override void _InitializeCourse()
		{
			_CreateCourseIcon();
			_InitializeCourseLine();
		}

		protected override void _RefreshSelect()
		{
			base._RefreshSelect();

			// With two areas, area 0 hides the previous line and area 1 hides the next line.
			bool	front_line_f	= ( mCourseSelectSystem.SelectAreaIndex == 0 );
			bool	back_line_f		= ( mCourseSelectSystem.SelectAreaIndex + 1 == mCourseSelectSystem.AreaVal );

			mAreaConnetLineGUIList[ 0 ].Active	= !front_line_f;
			mAreaConnetLineGUIList[ 1 ].Active	= !back_line_f;
		}

		/// <summary>
		/// At either end of the row this starts an area change itself and returns -1. With 5
		/// courses, right on index 4 moves to the next area's course 0.
		/// </summary>
		protected override int _MoveHorizontal( bool iLeftFlg )
		{
			int	select_index	= mCourseSelectSystem.SelectCourseIndex;

			if ( iLeftFlg )
			{
				if ( select_index == 0 )
				{
					if ( mCourseSelectSystem.SelectAreaIndex > 0 )
					{
						_ChangeArea( mCourseSelectSystem.SelectAreaIndex - 1 );
					}
				}
				else
				{
					return	select_index - 1;
				}
			}
			else
			{
				int select_max	= mCourseSelectSystem.GetCourseVal();

				if ( select_index + 1 == select_max )
				{
					int area_max	= mCourseSelectSystem.AreaVal;
					int area_index	= mCourseSelectSystem.SelectAreaIndex + 1;

					if ( area_index < area_max )
					{
						_ChangeArea( area_index );
					}
				}
				else
				{
					return	select_index + 1;
				}
			}

			return	-1;
		}

		private void _CreateCourseIcon()
		{
			// A locked course uses image 0; an unlocked one uses 1 if missionGoalId is below 20,
			// else 2.
			mCourseSelectSystem.IconImageGetter	= ( iCourseInfo, iLockFlg ) =>
			{
				int		index	= 0;

				if ( !iLockFlg )
				{
					index	= ( iCourseInfo.missionGoalId < 20 ) ? 1 : 2;
				}

				return	mModeDef.ImageList[ index ];
			};

			GameTuningParamAdvArea[]	area_list	= SingletonMonoBehaviour< Framework >.Instance.GetGameTuningParam().GetTuningParamAdvAreaTable();
			GameTuningParam				tuning		= SingletonMonoBehaviour< Framework >.Instance.GetGameTuningParam();

			DLGUI	base_group	= new DLGUI( mCourseSelectSystem.gameObject, "CourseListGroup" );
			float	base_width	= base_group.GetWidth();

			base_width	-= ICON_FIELD_MARGIN * 2;

			foreach ( GameTuningParamAdvArea area in area_list.Where( ( iArea ) => ( iArea.advAreaId == 0 || iArea.advAreaId == 1 ) ) )
			{
				Dictionary<int, Vector2>	pos_map		= new Dictionary<int,Vector2>();
				GameTuningParamCource[]	course_list	= tuning.GetTuningParamCourceTableOfAdvArea( area.advAreaId );

				// Areas with fewer than two courses are skipped, which also avoids dividing by
				// zero below.
				if ( course_list.Length < 2 )
				{
					continue;
				}

				// With a 1024-wide group, 768 remains after the margins, so 4 courses are spaced
				// 256 apart at x 128, 384, 640 and 896.
				float	x_margin		= base_width / ( course_list.Length - 1 );
				Vector2	course_pos		= new Vector2( ICON_FIELD_MARGIN, ICON_Y_POSITION );

				foreach ( GameTuningParamCource course in course_list )
				{
					pos_map.Add( course.courceId, course_pos );

					course_pos.x	+= x_margin;
				}

				mCourseSelectSystem.AddArea( area.advAreaId, pos_map, true );
			}
		}

		private void _InitializeCourseLine()
		{
			DLGUI	connect_line_group	= new DLGUI( mCourseSelectSystem.gameObject, "CourseListGroup/LineList" );
			float	base_width			= mCourseSelectSystem.IconItemPrefab.ToGUI().GetWidth();
			float	center_width		= base_width / 2;

			mAreaConnetLineGUIList[ 0 ]	= connect_line_group.GetGUI( "PrevAreaConnectLine" );
			mAreaConnetLineGUIList[ 0 ].Active	= true;
			// The width is the margin minus half the icon width plus 2; a 64-wide icon gives 128 -
			// 32 + 2 = 98.
			mAreaConnetLineGUIList[ 0 ].SetWidth( ICON_FIELD_MARGIN - center_width + 2 );
			mAreaConnetLineGUIList[ 0 ].SetPosition( 0, ICON_Y_POSITION );

			mAreaConnetLineGUIList[ 1 ]	= connect_line_group.GetGUI( "NextAreaConnectLine" );
			mAreaConnetLineGUIList[ 1 ].Active	= true;
			mAreaConnetLineGUIList[ 1 ].SetWidth( ICON_FIELD_MARGIN - center_width + 2 );
			// Mirrors the previous-area line at the right end of the row.
			mAreaConnetLineGUIList[ 1 ].SetPosition( connect_line_group.GetWidth() - ICON_FIELD_MARGIN + center_width - 2, ICON_Y_POSITION );

			float	area_width	= connect_line_group.GetWidth();
			float	course_width;

			area_width	-= ICON_FIELD_MARGIN * 2;

			DLGUI	course_list_group	= mBaseGUI.GetGUI( "TutoAdvCourseSelectSystem/CourseListGroup/CourseList" );

			foreach ( int area_index in Enumerable.Range( 0, mCourseSelectSystem.AreaVal ) )
			{
				int	course_count	= mCourseSelectSystem.GetCourseVal( area_index );
				
				// The icon spacing minus the icon width plus 2; with 768, 4 courses and a 64-wide
				// icon this is 256 - 64 + 2 = 194.
				course_width	= area_width / ( course_count - 1 ) - base_width + 2;

				DLGUI	bg_icon_list_group	= course_list_group.GetGUI( "AreaGroup" + area_index + "/BGIconGroup" );

				// One line per gap, hung on each course except the last and moved into the area's
				// BGIconGroup.
				foreach ( int course_index in Enumerable.Range( 0, course_count - 1 ) )
				{
					TutoAdvCourseSelectSystem.CourseInfo	course_info	= mCourseSelectSystem.GetCourseInfo( area_index, course_index );

					DLGUI	icon_line	= course_info.CourseIconObject.ToGUI().GetGUI( "LineItem" );

					icon_line.Active	= true;
					icon_line.SetWidth( course_width );
					icon_line.SetParent( bg_icon_list_group.GameObject, true );
				}
			}
		}
	}
}
