/*
 * Builds and runs the adventure-mode course select screen. Courses of each area are laid out in
 * two rows, with an optional boss icon to their right, and cursor moves are mapped onto that grid.
 * _InitializeCourse first fills mCourseSelectSystem with areas and positions through
 * _CreateCourseIcon, then _InitializeCourseLine reads those areas back to size the connecting
 * lines, so that order matters. At scene start every boss icon bobs, except a boss just cleared in
 * the selected area, which plays a knock-away sequence instead; then the first newly unlocked
 * course of the area gets its unlock effect. Boss icons are handed from creation to scene start
 * through mBossMap.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DORLABEX;

namespace UI
{
	public class ModeAdventureCourseSelect : ModeTutoAdvCourseSelectBase
	{
		#region Private class member

		/// <summary>
		/// Horizontal inset on each side of the icon field; the first icon of each row sits at this
		/// x, and twice this is taken off the list width before columns are spaced.
		/// </summary>
		private const float ICON_FIELD_MARGIN	= 330.0f;

		/// <summary>
		/// Y of the top row (index 0) and bottom row (index 1); a boss icon is placed halfway
		/// between them, at y 220.
		/// </summary>
		private readonly float[] ICON_Y_POSITION_LIST	= new float[2] { 320.0f, 120.0f };

		/// <summary>
		/// Keyed by area index, the AreaVal count minus one when the area was added; the value
		/// pairs the boss course id with the Icon child of its boss icon.
		/// </summary>
		private Dictionary<int, KeyValuePair<int, GameObject>>	mBossMap	= new Dictionary<int, KeyValuePair<int, GameObject>>();

		/// <summary>
		/// Cleared boss course id read from the adventure settings; -1 means none and rules out the
		/// knock-away sequence.
		/// </summary>
		private int mClearBossCourseID	= -1;

		/// <summary>
		/// Filled by _InitializeCourseLine and toggled per area by _RefreshSelect, so they stay
		/// unset until _InitializeCourse has run.
		/// </summary>
		private DLGUI	mPrevAreaLineGUI			= null;
		private DLGUI[]	mNextAreaLineGUIList	= new DLGUI[2];

		#endregion

		#region Protected property

		protected override string PrefabName
		{
			get { return "ModeAdventureCourseSelect"; }
		}

		protected override string PrefabPath
		{
			get { return "Adventure/CourseSelect/Prefabs/ModeAdventureCourseSelect"; }
		}

		#endregion

		#region Private mathod of UI.MonoBehaviour Event function

		// Initialize
		protected override IEnumerator _Initialize()
		{
			mClearBossCourseID	= Singleton<Property>.Instance.GameSetting.AdventureSetting.GetClearBossCourseID();

			mIsTutorial	= false;

			// ボタン表示はチュートリアルフラグを条項に入れているので、誤魔化しとして透明にして位置調整
			mButtonDisplay.gameObject.ToGUI().SetAlpha( 0.0f );

			yield return StartCoroutine( base._Initialize() );
		}
		
		// シーン開始
		protected override IEnumerator _BeginScene()
		{
			yield return StartCoroutine( base._BeginScene() );

			// Started without waiting, so each bob runs alongside the rest of the scene start and
			// is never stopped here.
			foreach( KeyValuePair<int, GameObject> pair in mBossMap.Values )
			{
				// クリアしたボスコースのアニメーションは _BossBrake に任せる
				if ( mClearBossCourseID != pair.Key )
				{
					StartCoroutine( _BossIconAnimation( pair.Value.ToGUI() ) );
				}
			}

			// ボタン表示そのものを表示
			mButtonDisplay.gameObject.ToGUI().SetAlpha( 1.0f );
			// With a single area, the bottom-right-center button text is grayed with 0.3.
			if ( mCourseSelectSystem.AreaVal == 1 )
			{
				mButtonDisplay.GrayscaleText( ButtonDisplayPosition.BOTTOM_RIGHT_CENTER, 0.3f );
			}

			yield return 0;

			// Plays only when a cleared id exists, the selected area has a boss and that boss is
			// the cleared one; a cleared boss in another area takes the else branch, and its icon
			// stays still because the loop above skipped it.
			if ( ( mClearBossCourseID != -1 ) && mBossMap.ContainsKey( mCourseSelectSystem.SelectAreaIndex ) && ( mBossMap[mCourseSelectSystem.SelectAreaIndex].Key == mClearBossCourseID ) )
			{
				// ゲームレコード取得
				GameRecords.AdvParam	param	= Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam( mClearBossCourseID );

				// ボスコースを初クリアしたかどうか
				bool	first_clear_flag		= ( param.ClearCount == 1 );

				// _AdvanceCourseSelectSystem側でSetAlpha(0)してるので
				mBaseGUI.SetAlpha( 1.0f );

				// 演出
				yield return StartCoroutine( _BossBrake( mBossMap[mCourseSelectSystem.SelectAreaIndex].Value, first_clear_flag ) );
			}
			else
			{
				// _AdvanceCourseSelectSystem側でSetAlpha(0)してるので
				mBaseGUI.SetAlpha( 1.0f );
			}

			// 解禁アニメーション
			yield return StartCoroutine( _CheckEffect() );
		}

		protected override void _InitializeCourse()
		{
			// リプライフラグOFF
			Singleton<Property>.Instance.ReplayParam.ReplayModeType	= Property.ReplayParamData.ReplayType.NONE;

			// 各コースのアイコン作成
			_CreateCourseIcon();

			// 別エリア移動時のコースラインの演出初期化
			_InitializeCourseLine();
		}

		// デフォルト選択
		protected override void _RefreshSelect()
		{
			base._RefreshSelect();

			// コースライン表示初期化
			bool	is_head_area	= ( mCourseSelectSystem.SelectAreaIndex == 0 );
			// Tail means index plus one equals AreaVal; with 3 areas, index 2 is the tail.
			bool	is_tail_area	= ( mCourseSelectSystem.SelectAreaIndex + 1 == mCourseSelectSystem.AreaVal );
			int		course_num		= mCourseSelectSystem.GetCourseVal();
			bool	odd_num			= ( course_num % 2) != 0;
			mPrevAreaLineGUI.Active				= !is_head_area;
			// An odd count means the area ends in a boss: the incoming line (index 1) always shows
			// and the outgoing line (index 0) shows except on the last area; areas without a boss
			// hide both.
			if ( odd_num )
			{// 奇数
				mNextAreaLineGUIList[1].Active		= true;
				mNextAreaLineGUIList[0].Active		= !is_tail_area;
				
			}
			else
			{// 偶数
				mNextAreaLineGUIList[0].Active		= false;
				mNextAreaLineGUIList[1].Active		= false;
			}
		}
		
		// 上下判定を常識で判定
		protected override int _MoveVertical( bool iUpFlg )
		{
			// Courses form two rows of col = course_num / 2, top row first, with a boss as the
			// extra last index when the count is odd. With 7 courses col is 3: index 4 up gives 1,
			// index 1 down gives 4, and index 4 down gives 7, past last_index 5, so -1 is
			// returned.
			int	course_num	= mCourseSelectSystem.GetCourseVal();
			
			int last_index	= course_num - 1;
			// 奇数ならボスを除く
			if ( ( course_num % 2) != 0 )
			{
				if ( mCourseSelectSystem.SelectCourseIndex == last_index )
				{
					// 最後尾のボスなら何もしない
					return -1;
				}

				// Lowering the bound keeps vertical moves off the boss.
				--last_index;
			}
			int	col	= course_num / 2;
			
			int	index	= mCourseSelectSystem.SelectCourseIndex;
			if ( iUpFlg )
			{
				index	-= col;
			}
			else
			{
				index	+= col;
			}
			
			if ( ( index < 0 ) || ( index > last_index ) )
			{
				return -1;
			}
			
			return index;
		}
		
		
		// 左右の判別を常識で判定
		protected override int _MoveHorizontal( bool iLeftFlg )
		{
			// Returns the new course index, or -1 when the cursor stays, which includes the cases
			// where _ChangeArea was called instead.
			int		selectIndex	= mCourseSelectSystem.SelectCourseIndex;
			
			int		course_num	= mCourseSelectSystem.GetCourseVal();
			int		col			= course_num / 2;
			
			bool	odd_num		= ( course_num % 2) != 0;
			bool	is_odd_end	= selectIndex + 1 == course_num;

			if ( iLeftFlg )
			{
				// 左端列にきた
				if ( ( selectIndex == 0 ) || ( selectIndex == col ) )
				{
					// エリア変更
					if ( mCourseSelectSystem.SelectAreaIndex > 0 )
					{
						// エリア変更
						_ChangeArea( mCourseSelectSystem.SelectAreaIndex - 1 );

					}
				}
				// ボス
				else if ( odd_num && is_odd_end )
				{
					// From the boss, left lands on the last icon of the top row, index 2 for 7
					// courses.
					return col - 1;
				}
				else
				{
					return selectIndex - 1;
				}
			}
			else
			{
				// ボス
				if ( odd_num && is_odd_end )
				{
					// 次のエリアへ
					int		area_val	= mCourseSelectSystem.AreaVal;
					// Right from the boss enters the next area; on the last area nothing moves.
					int		next_area	= mCourseSelectSystem.SelectAreaIndex + 1;
					if ( next_area < area_val )
					{
						_ChangeArea( next_area );
					}
				}
				// 右端列に来た
				else if ( is_odd_end || ( selectIndex == col - 1 ) )
				{
					// 奇数ならボスへ
					if ( odd_num )
					{
						// Reached from the top row's end: with 7 courses index 2 goes to 6. Index
						// 5, the bottom row's end, reaches 6 through selectIndex + 1; with an even
						// count both row ends give -1.
						return course_num - 1;
					}
				}
				else
				{
					return selectIndex + 1;
				}
			}

			return -1;
		}
		
		protected override int _GetSkyboxOffset()
		{
			// スカイボックスのオフセット
			return 2;
		}

		// 初エフェクトチェック
		protected override IEnumerator _CheckEffect()
		{
			// 解禁コースかどうか
			OptionRecords.LocksNews	lock_option	= SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords().LocksOption;
			// Ids in this list already had their unlock handled, so the effect does not replay for
			// them.
			List<int>	lock_list	= lock_option.CourseLockList;

			int		area_index	= mCourseSelectSystem.SelectAreaIndex;
			int		course_val	= mCourseSelectSystem.GetCourseVal( area_index );
			TutoAdvCourseSelectSystem.CourseInfo	unlock_course	= null;
			// Only the first matching course of the selected area is taken, so at most one unlock
			// is handled per call.
			foreach ( int iIndex in Enumerable.Range( 0, course_val ) )
			{
				TutoAdvCourseSelectSystem.CourseInfo	course_info	= mCourseSelectSystem.GetCourseInfo( area_index, iIndex );
				if ( course_info.Course.IsCheckUnlock() && course_info.Course.IsUnlock() && !lock_list.Exists( ( int iCourseID ) => { return ( iCourseID == course_info.Course.courceId ); } ) )
				{
					unlock_course	= course_info;
					break;
				}
			}

			// 解禁コースが見つかった
			if ( unlock_course != null )
			{
				GameRecords				records	= Singleton<QuestController>.Instance.GetGameRecords();

				GameRecords.AdvParam	param	= records.GetAdvParam( unlock_course.Course.courceId );

				// 一度もクリアしていない
				if ( param.ClearCount == 0 )
				{
					// 解禁エフェクト
					DLGUI	lock_gui	= unlock_course.LockGUI;
					Vector3	effect_pos	= new Vector3(12.8f, -3.1f, 20.0f);
					// Shown first; the coroutine then waits for EffectUnlock to finish before the
					// NEW mark is set.
					lock_gui.Active		= true;
					yield return StartCoroutine( SingletonMonoBehaviour<UIUtility>.Instance.EffectUnlock( lock_gui, effect_pos, 30.0f, 7.0f ) );

					// ＮＥＷ
					unlock_course.NewGUI.Active	= ( param.PlayCount == 0 );
					// NEW appears only for a course never played, fading in from transparent.
					if ( unlock_course.NewGUI.Active )
					{
						unlock_course.NewGUI.SetAlpha( 0.0f );
						unlock_course.NewGUI.AnimFade( 1.0f, new DLGUI.AnimationInfoArg( 0.5f, 0.0f ) );
					}
				}
				else
				{
					// ＮＥＷ
					unlock_course.NewGUI.Active		= ( param.PlayCount == 0 );

					// Already cleared: no effect plays and the lock icon is simply hidden.
					unlock_course.LockGUI.Active	= false;

				}

				// With the id recorded, the next call passes over this course and finds the next
				// unlocked one.
				lock_option.CourseLockList.Add( unlock_course.Course.courceId );
			}
		}
		#endregion
				
		#region Private mathod

		// コースのアイコン作成
		private void _CreateCourseIcon()
		{
			// スケール度外視
			{
				// Locked courses all use image row 0; unlocked ones use row advSelIconId - 1, so
				// advSelIconId counts from 1.
				mCourseSelectSystem.IconImageGetter	= ( GameTuningParamCource iCourseInfo, bool iLockFlg ) =>
				{
					int		image_row	= iLockFlg ? 0 : ( iCourseInfo.advSelIconId - 1 );
					return mModeDef.ImageList[image_row];
				};
			}

			GameTuningParamAdvArea[]		area_table		= SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamAdvAreaTable();
			
			GameTuningParam	tuning	= SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();

			// コース一覧GameObjectのRectTransform
			DLGUI	list_rect				= new DLGUI( mCourseSelectSystem.gameObject, "CourseListGroup" );

			float	icon_field_width		= list_rect.GetWidth();
			icon_field_width				-= ICON_FIELD_MARGIN * 2.0f;

			// エリア回す
			foreach ( GameTuningParamAdvArea area_info in area_table.Where( ( GameTuningParamAdvArea iArea ) => { return ( ( iArea.advAreaId != 0 ) && ( iArea.advAreaId != 1 ) ); } ) )
			{
				// Areas with advAreaId 0 or 1 never reach this loop; for each other area this
				// table maps course id to icon position.
				Dictionary<int, Vector2>	position_table = new Dictionary<int, Vector2>();

				GameTuningParamCource[]	course_table	= tuning.GetTuningParamCourceTableOfAdvArea( area_info.advAreaId );

				// ボスを含めてアイコン３個未満の状態は非対応
				if ( course_table.Length < 3 )
				{
					// A skipped area adds nothing to mCourseSelectSystem and cannot stop the loop.
					continue;
				}

				// 奇数スイッチ
				bool	odd_num	= ( course_table.Length % 2 ) != 0;
				// エリアに配置してねスイッチ
				bool	set_flg	= !odd_num;

				// アイコン列の数
				int		col		= course_table.Length / 2;

				// XのMargin
				float	margin	= icon_field_width / ( col - 1 );

				// コースパラメータ作る、アイコン作る

				// 上段
				Vector2	position	= new Vector2( ICON_FIELD_MARGIN, ICON_Y_POSITION_LIST[0] );
				// Columns are spread over col - 1 gaps: with 7 courses col is 3, courses 0 to 2
				// sit at y 320 and 3 to 5 at y 120, each row starting at x 330 and stepping by
				// margin.
				foreach ( int index in Enumerable.Range( 0, col ) )
				{
					position_table.Add( course_table[index].courceId, position );
					position.x	+= margin;
				}

				// 下段
				position	= new Vector2( ICON_FIELD_MARGIN, ICON_Y_POSITION_LIST[1] );
				foreach ( int index in Enumerable.Range( col, col ) )
				{
					position_table.Add( course_table[index].courceId, position );
					position.x	+= margin;
				}

				// ボスを考慮
				if ( odd_num )
				{
					// ボスは縦センター
					GameTuningParamCource	boss_info	= course_table[course_table.Length - 1];
					// Only a last course whose rule is BOSS gets the centered slot at x 1326;
					// otherwise the area is handled like an even one and only its first 2 * col
					// courses get positions.
					if ( boss_info.GetGameRule() == Property.GameSettingParam.GameRule.BOSS )
					{
						float y	= ( ICON_Y_POSITION_LIST[0] + ICON_Y_POSITION_LIST[1] ) / 2.0f;

						position_table.Add( boss_info.courceId, new Vector2( 1326.0f, y ) );

						set_flg	= !boss_info.IsUnlock();
					}
					else
					{
						// ボスではない時は対応しない
						odd_num	= false;
						set_flg	= true;
					}
				}

				// エリアに登録
				mCourseSelectSystem.AddArea( area_info.advAreaId, position_table, false );

				// ボスのアイコンは特殊なのでここで登録
				if ( odd_num )
				{
					// AddArea has just appended this area, so AreaVal - 1 is its index; it also
					// picks the boss prefab and becomes the mBossMap key.
					int		area_index			= mCourseSelectSystem.AreaVal - 1;
					TutoAdvCourseSelectSystem.CourseInfo	course_info			= mCourseSelectSystem.GetCourseInfo( area_index, ( course_table.Length - 1 ) );
					UnityEngine.GameObject	icon_object			= GameObject.Instantiate( mModeDef.PrefabList[area_index] );
					DLGUI					icon_object_group	= icon_object.FindObject( "Icon" ).ToGUI();	// アニメーション入れ物
					// Enabled here and turned off again by _BossBrake before that routine moves
					// the same object.
					icon_object_group.GetComponent<Animator>().enabled	= true;
					icon_object.name		= "BossIcon";
					icon_object.ToGUI().GetGUI( "StarGroup/Text" ).SetText( course_info.Course.unlockValue );
					course_info.CourseIconObject.ToGUI().AddChild( icon_object );

					// The Icon child, not the whole prefab, is stored, so _BossIconAnimation and
					// _BossBrake both move that child inside the icon.
					mBossMap.Add( area_index, new KeyValuePair<int, GameObject>( course_info.Course.courceId, icon_object_group.GameObject ) );
				}

				// アイコン作る必要ない
				if ( set_flg )
				{
					// Areas are laid out in table order until one ends the chain: an even area
					// always stops it, an odd area only while its boss is still locked.
					break;
				}
			}
		}

		// コースの繋がり初期化
		private void _InitializeCourseLine()
		{
			// 前エリアの行先線
			mPrevAreaLineGUI	= new DLGUI( mCourseSelectSystem.gameObject, "CourseListGroup/LineList/PrevAreaConnectLineGroup/ConnectLine" );

			DLGUI	next_line_gui	= new DLGUI( mCourseSelectSystem.gameObject, "CourseListGroup/LineList/NextAreaConnectLineGroup/ConnectLine" );

			// 後エリアの行先線
			mNextAreaLineGUIList[0]	= next_line_gui.GetGUI( "ConnectNextLine" );

			// 後エリアの飛んできた線
			mNextAreaLineGUIList[1]	= next_line_gui.GetGUI( "ConnectPrevLine" );
			
			// 各コースのアイコンControllerのアンカーを操作する
			float					icon_width	= mCourseSelectSystem.IconItemPrefab.ToGUI().GetWidth();
			
			// コース一覧GameObjectのRectTransform
			DLGUI	list_rect				= new DLGUI( mCourseSelectSystem.gameObject, "CourseListGroup/CourseList" );

			// Width comes from CourseListGroup/CourseList here, while layout used CourseListGroup;
			// both take off the same inset.
			float	icon_field_width		= list_rect.GetWidth();
			icon_field_width				-= ICON_FIELD_MARGIN * 2.0f;

			DLGUI	area_course_list_gui	= mBaseGUI.GetGUI( "TutoAdvCourseSelectSystem/CourseListGroup/CourseList" );

			// エリア回す
			foreach ( int area_index in Enumerable.Range( 0, mCourseSelectSystem.AreaVal ) )
			{
				// 列数
				int	col		= mCourseSelectSystem.GetCourseVal( area_index ) / 2;

				// XのMargin計算、存在する線の長さ
				float	margin	= icon_field_width / ( col - 1 ) - icon_width + 16.0f;

				// line設定
				DLGUI	area_line_gui			= area_course_list_gui.GetGUI( "AreaGroup" + area_index.ToString() + "/BGIconGroup" );
				// Line length is the gap between neighboring icons minus one icon width plus 16: a
				// 1000 field, col 3 and 100-wide icons give 1000 / 2 - 100 + 16 = 416. Every icon
				// but the last column of each row gets a line, top row at index and bottom row at
				// index + col.
				foreach ( int index in Enumerable.Range( 0, ( col - 1 ) ) )
				{
					TutoAdvCourseSelectSystem.CourseInfo	course_info	= mCourseSelectSystem.GetCourseInfo( area_index, index );
					DLGUI	lien_gui	= course_info.CourseIconObject.ToGUI().GetGUI( "LineItem" );
					lien_gui.Active		= true;
					lien_gui.SetWidth( margin );
					lien_gui.SetParent( area_line_gui.GameObject, true );

					course_info	= mCourseSelectSystem.GetCourseInfo( area_index, index + col );
					lien_gui	= course_info.CourseIconObject.ToGUI().GetGUI( "LineItem" );
					lien_gui.Active		= true;
					lien_gui.SetWidth( margin );
					lien_gui.SetParent( area_line_gui.GameObject, true );
				}
			}
		}

		// ボスアイコンの演出
		private IEnumerator _BossIconAnimation( DLGUI iBossIconGUI )
		{
			// アニメーション
			Vector2	base_pos	= iBossIconGUI.GetPosition();

			// The icon sways 70 to each side on X and bobs up to 10 on Y.
			Vector2	move_length	= new Vector2( 70.0f, 10.0f );
			
			DLGUI.AnimationInfoArg	arg	= new DLGUI.AnimationInfoArg( 2.0f, 0.0f, DLEasing.Type.EASING_TYPE_SINE, DLEasing.InOutType.EASING_INOUT_TYPE_INOUT );
			DLMoveXAnimation	anim	= iBossIconGUI.AnimMoveX( base_pos.x - move_length.x, base_pos.x + move_length.x, arg );
			anim.LoopTypeProp			= DLEasingAnimationBase.LoopType.LOOP_TYPE_INFINITY;
			anim.LoopKindProp			= DLEasingAnimationBase.LoopKind.LOOP_REVERSE;
			
			// The X loop reverses without end, and each loop flips this flag, so it tracks which
			// way the sweep is running.
			bool	reverse_flg	= false;
			anim.LoopAnimation.AddListener(
				( DLEasingAnimationBase a, int b ) =>
				{
					reverse_flg		= !reverse_flg;
				}
			);
			
			// UI.DLEasingManagerでY補正
			DLEasingManager	manager	= new DLEasingManager( DLEasing.Type.EASING_TYPE_QUAD, DLEasing.InOutType.EASING_INOUT_TYPE_INOUT );
			manager.EndTime			= 0.5f;
			manager.Loop			= DLEasingManager.LoopType.END_ANIM_REVERSE;

			// Never ends on its own; it runs until the coroutine stops with its host.
			while ( true )
			{
				// アニメーション演算
				float	pos	= anim.GetPosition();
				
				// 上下判定
				bool	down_flg	= false;
				
				// 逆再生判定
				if ( reverse_flg )
				{
					// 補正
					pos	= 1.0f - pos;
					
					// Mirroring reversed progress as 1 - pos makes both directions map alike: the
					// first half rises and the second half falls, so 0.75 becomes a falling step
					// at 0.25.
					if ( pos >= 0.5f )
					{
						down_flg	= true;
						
						pos	-= 0.5f;
					}
				}
				else
				{
					if ( pos >= 0.5f )
					{
						down_flg	= true;

						pos	-= 0.5f;
					}
				}
				
				// 1秒間、1周期の間にUI.DLEasingManagerで補正計算
				manager.Time		= pos * 2.0f;

				// pos * 2 spans 0 to 1 within each half and is read through the quad in-out
				// manager set up above.
				pos					= manager.Position;
				
				// Y移動量
                float	move	= pos * move_length.y;
				
				// 下降補正
				if ( down_flg )
				{
					// Negated in the falling half, so Y ranges up to 10 above and below
					// base_pos.y.
					move		= -move;
				}

				// 座標設定
				iBossIconGUI.SetPositionY( base_pos.y + move );
				
				yield return 0;
			}
		}
		
		// ボス撃破
		private IEnumerator _BossBrake( GameObject iBossIcon, bool iFirstClear )
		{
			// Turned off before the scripted moves below take over the icon.
			iBossIcon.GetComponent<Animator>().enabled	= false;

			DLGUI	icon_gui		= iBossIcon.ToGUI();
			
			yield return new WaitForSeconds( 0.6f );
			
			SingletonMonoBehaviour<SoundManager>.Instance.Play( CommonSETagEnum.CommonSETag.BossDefeat );
			
			// 上向きに高速で落下（20pt上がって0.7秒程かけて落ち続ける）
			float pos	= icon_gui.GetPositionY();
			{
				// Ten reverse loops of the 20-unit rise; WaitAnim holds until they finish before
				// the spin starts.
				DLMoveYAnimation	anim	= icon_gui.AnimMoveY( pos + 20.0f, new DLGUI.AnimationInfoArg( 0.07f, 0.0f ) );
				anim.LoopTypeProp			= DLEasingAnimationBase.LoopType.LOOP_TYPE_COUNT;
				anim.MaxLoopCount			= 10;
				anim.LoopKindProp			= DLEasingAnimationBase.LoopKind.LOOP_REVERSE;
			}
			
			yield return StartCoroutine( icon_gui.WaitAnim() );
			
			// 360度回転を最後まで繰り返す
			{
				DLRotateZAnimation	anim	= icon_gui.AnimRotateZ( -360.0f, new DLGUI.AnimationInfoArg( 0.48f, 0.0f ) );
				anim.LoopTypeProp			= DLEasingAnimationBase.LoopType.LOOP_TYPE_INFINITY;
				// The spin loops forever and ends only through DeleteAllAnim at the end.
				anim.LoopResetartIntervalTop	= true;
			}
			
			// 現在位置からYに+516.0f分（等速）、Xに+458.0f分（加速）を1.7秒かけて移動
			{
				float	y	= icon_gui.GetPositionY();
				// Y and X share the 1.7 duration, Y linear and X quad ease-in, so the icon curves
				// away while spinning.
				icon_gui.AnimMoveY( y + 516.0f, new DLGUI.AnimationInfoArg( 1.7f, 0.0f ) );
			}
			
			{
				float	x	= icon_gui.GetPositionX();
				DLGUI.AnimationInfoArg	arg
							= new DLGUI.AnimationInfoArg( 1.7f, 0f, DLEasing.Type.EASING_TYPE_QUAD, DLEasing.InOutType.EASING_INOUT_TYPE_IN );
				icon_gui.AnimMoveX( x + 458.0f, arg );
			}
			
			// Waits out the same 1.7, then clears every animation, the endless spin included, and
			// hides the icon.
			yield return new WaitForSeconds( 1.7f );

			icon_gui.DeleteAllAnim();
			icon_gui.Active	= false;
		}

		#endregion
	}
}
