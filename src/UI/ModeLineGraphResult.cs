/*
 * Shows the line-graph result after a normal game. It builds on the base grid, places rank icons,
 * draws the score line from the score logs, marks the score and hi-score, and then loops five
 * character models along the line. When the replay type is one of four demo or exit types, every
 * phase skips this, blanks the buttons, ends at once, fades out and sends a ResultEnd event.
 * mLinePointList, filled once, is used both for the line segments and for the character paths. The
 * first character widens the line mask behind it and drives the loop through mWaitFlgList and
 * mGoFlg, and mCoroutineList lets _Terminate stop every started coroutine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using DORLABEX;

namespace UI {
    public class ModeLineGraphResult : ModeGraphResultBase {

        /// <summary>
        /// Path speed in graph units per second; a 270-unit segment takes 1 second.
        /// </summary>
        private const float CHARACTER_MOVE_SPEED = 270f;
        /// <summary>
        /// Bottom-left of the world-space box that the graph field is mapped into for character
        /// positions.
        /// </summary>
        private readonly Vector3 CHARACTER_FIELD_POS = new Vector3( -17.25f, -9.65f, 0f );
        /// <summary>
        /// World-space width and height of the box that the graph field maps to, before the
        /// horizontal ScaleWidth factor.
        /// </summary>
        private readonly Vector2 CHARACTER_FIELD_SIZE = new Vector2( 38f, 19.3f );

        /// <summary>
        /// Set by character 0 once all five characters have finished a lap; the others wait on it
        /// before starting again.
        /// </summary>
        private bool mGoFlg = false;
        /// <summary>
        /// One flag per character index 0..4, set when that character finishes its rise or fall.
        /// </summary>
        private bool[] mWaitFlgList = new bool[5];
        /// <summary>
        /// Graph points in UI space, in time order, built by _CreatePointList and read by both the
        /// line drawing and the character paths.
        /// </summary>
        private List<Vector2> mLinePointList = new List<Vector2>();
        /// <summary>
        /// Holds every coroutine started here, including _InitializeModels itself; clearing it in
        /// _Terminate also tells _InitializeModels to stop launching characters.
        /// </summary>
        private List<Coroutine> mCoroutineList = new List<Coroutine>();

        private class ScoreLineInfo {
            public int MaxScore;
            public int DivideVal;
        }
        /// <summary>
        /// Ordered scale steps: the first entry whose MaxScore exceeds the score sets the graph's
        /// top value and how many grid lines divide it.
        /// </summary>
        private readonly List<ScoreLineInfo> ScoreLineInfoList = new List<ScoreLineInfo> {
            new ScoreLineInfo { MaxScore = 100000, DivideVal = 2 },
            new ScoreLineInfo { MaxScore = 500000, DivideVal = 5 },
            new ScoreLineInfo { MaxScore = 1000000, DivideVal = 10 },
            new ScoreLineInfo { MaxScore = 1500000, DivideVal = 3 },
            new ScoreLineInfo { MaxScore = 2000000, DivideVal = 4 },
            new ScoreLineInfo { MaxScore = 3000000, DivideVal = 6 },
            new ScoreLineInfo { MaxScore = 4000000, DivideVal = 4 },
            new ScoreLineInfo { MaxScore = 5000000, DivideVal = 5 },
            new ScoreLineInfo { MaxScore = 6000000, DivideVal = 6 },
            new ScoreLineInfo { MaxScore = 7000000, DivideVal = 7 },
            new ScoreLineInfo { MaxScore = 8000000, DivideVal = 8 },
            new ScoreLineInfo { MaxScore = 9000000, DivideVal = 9 },
        };

        protected int mScore;
        protected int mHiScore;
        protected bool mClearFlg;

        /// <summary>
        /// Base initialization runs first, because rank placement and the line graph need
        /// mGraphSystem and mPlayInfo from it.
        /// </summary>
        protected override IEnumerator _Initialize() {

            if( CheckNothingToDo() ) {
                yield return StartCoroutine( base._Initialize() );
                _IntiializeRank();
                yield return StartCoroutine( _InitializeLineGraph() );
                _InitializeScore();
                _InitializeHiscore();
            }
            else {
                // On the demo and exit paths no result is drawn and every button label is blanked.
                mModeDef.LeftButton = mModeDef.LeftCenterButton = mModeDef.CenterButton = mModeDef.RightCenterButton = mModeDef.RightButton = string.Empty;
            }
        }

        protected override IEnumerator _BeginScene() {
            if( CheckNothingToDo() ) {
                // During any replay the bottom-left button text is grayed.
                if( Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.NONE ) {
                    mButtonDisplay.GrayscaleText( ButtonDisplayPosition.BOTTOM_LEFT, 0.3f );
                }

                yield return StartCoroutine( _FadeInFilter( 0.4f ) );
                mBaseGUI.SetAlpha( 1f );
                // The models start after the fade, and their coroutine is recorded so _Terminate
                // can stop it.
                mCoroutineList.Add( StartCoroutine( _InitializeModels() ) );
            }
            else {
                // On the demo and exit paths the mode ends as soon as it begins.
                End( false );
            }
        }
        protected override IEnumerator _EndScene() {
            if( CheckNothingToDo() ) {
                yield return StartCoroutine( base._EndScene() );
            }
            else {
                // The HUD is hidden before the fade-out on the demo and exit paths.
                DisplayGame.Controll hudCtrl = GameFramework.Instance.GetHudControll();
                if( hudCtrl != null ) {
                    hudCtrl.IsShow = false;
                }

                // The attract demo fades out in 0.4 seconds and the other demo or exit types take
                // 3 seconds.
                float fadeSec = Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.ATRACT_DEMO ? 0.4f : 3.0f;
                yield return StartCoroutine( _FadeOutFilter( fadeSec ) );
            }
        }
        protected override IEnumerator _Terminate() {

            if( CheckNothingToDo() ) {
                // Stops the model and path loops before the result character is deleted and the
                // bar-graph result is created.
                mCoroutineList.ForEach( ( Coroutine iCoroutine ) => {
                    StopCoroutine( iCoroutine );
                } );
                mCoroutineList.Clear();

                GameFramework.Instance.DeleteResultCharacter( null );
                SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeBarGraphResult>( null, null );
                yield return 0;
            }
            else {
                // The demo and exit paths notify ResultEnd instead of going on to the bar-graph
                // result.
                ModeManager.SEventParam notify_event = new ModeManager.SEventParam();
                notify_event.type = ModeManager.EventType.ResultEnd;
                SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent( ref notify_event );
            }
        }

        protected override void _InitializeData() {
            // Totals are narrowed to int, so mScore and mHiScore hold int-range values.
            mScore = ( int ) mPlayInfo.ScoreMng.Score.Total;
            mHiScore = ( int ) mPlayInfo.ScoreMng.HighScore;
            mClearFlg = GameFramework.Instance.GetGameResult() == GameFramework.GameResult.CLEARED;

            mFadeOutFlg = true;
        }

        /// <summary>
        /// Fruit cell count: the number of fruit score logs, plus one when the game was not
        /// cleared, at least 8; for example, 5 logs without a clear gives 6, raised to 8. Without
        /// play info it returns 15.
        /// </summary>
        protected override int _GetFruitsGridVal() {
            int ret = 15;
            if( mPlayInfo != null ) {
                ret = mPlayInfo.ScoreMng.ScoreLogListByFruit.Count;
                if( !mClearFlg ) {
                    ret++;
                }
                ret = Mathf.Max( 8, ret );
            }

            return ret;
        }
        protected override List<int> _GetScoreGridList() {
            List<int> scoreList = new List<int>();
            ScoreLineInfo info = ScoreLineInfoList.Find( ( ScoreLineInfo iInfo ) => {
                return iInfo.MaxScore > mScore;
            } );
            // Scores of 9,000,000 or more fall back to the last step, nine lines of 1,000,000.
            if( info == null ) {
                info = ScoreLineInfoList[ ScoreLineInfoList.Count - 1 ];
            }

            int val = info.MaxScore / info.DivideVal;
            foreach( var i in System.Linq.Enumerable.Range( 1, info.DivideVal ) ) {
                scoreList.Add( i * val );
            }

            return scoreList;
        }

        /// <summary>
        /// Places up to six rank icons at their threshold heights on the graph, in the order of the
        /// values array, skipping thresholds above the graph maximum and icons that would overlap
        /// the one placed before.
        /// </summary>
        private void _IntiializeRank() {
            if( GameFramework.Instance != null ) {
                GamePlayInfo playerInfo = GameFramework.Instance.GetGamePlayInfo();
                GameTuningParamCource cource = playerInfo.GetTuningParamCource();

                // The array index doubles as the PlayRank value cast below, so this order must
                // match that enum.
                int[] values = new int[] { cource.rankValueS, cource.rankValueA, cource.rankValueB, cource.rankValueC, cource.rankValueD, cource.rankValueE };
                int max_score = mGraphSystem.GetMaxScore();

                float size = 96f;
                float limit = float.MaxValue;

                DORLABEX.DLGUI rank_group = mBaseGUI.GetGUI( "OtherGroup/FieldGroup/RankGroup" );
                // Clears previous icons so repeated initialization does not stack them.
                rank_group.RemoveChildren();

                foreach( var i in System.Linq.Enumerable.Range( 0, values.Length ) ) {
                    int score = values[ i ];

                    if( max_score < score ) {
                        continue;
                    }
                    float pos_y = mGraphSystem.GetScorePosition( score ) - 10f;
                    // Skips an icon whose top edge (pos_y + 66) goes above the last placed icon:
                    // with the last one at 300, an icon at 250 (top 316) is skipped and one at 200
                    // (top 266) is placed.
                    float score_ex = pos_y + size - 30;
                    if( score_ex > limit ) {
                        continue;
                    }

                    // Prefab 0 is the rank icon row, prefab 1 the line segment, prefab 2 the
                    // horizontal grid line and prefab 3 the line mask.
                    GameObject obj = Instantiate<GameObject>( mModeDef.PrefabList[ 0 ] );
                    obj.name = "Rank" + i.ToString();

                    rank_group.AddChild( obj );

                    DORLABEX.DLGUI gui = obj.ToGUI();
                    gui.SetPosition( new Vector2( 0, pos_y ) );
                    gui.SetSize( new Vector2( size, size ) );
                    obj.FindObject( "RankIcon" ).GetComponent<RankIcon>().SetRankIcon( ( PCE2.Define.PlayRank ) i );
                    obj.FindObject( "RankBar" ).GetComponent<RankIcon>().SetRankIcon( ( PCE2.Define.PlayRank ) i );

                    // Records this icon's height for the overlap check on the next icon.
                    limit = pos_y;
                }
            }
        }

        /// <summary>
        /// Draws the score line as one rotated segment per point pair inside a mask. The mask is
        /// then collapsed to 0.1 width so the first character can reveal it while it runs.
        /// </summary>
        private IEnumerator _InitializeLineGraph() {
            _CreatePointList();

            // The first segment starts slightly off the graph's bottom-left origin.
            Vector2 start_pos = new Vector2( 4f, 2f );

            DORLABEX.DLGUI base_gui = Instantiate<GameObject>( mModeDef.PrefabList[ 3 ] ).ToGUI();
            base_gui.RectTransform.offsetMax = new Vector2( 0f, 1f );
            base_gui.GameObject.name = "LineGraphMask";
            base_gui.SetParent( mGraphSystem.OuterGroupObject, false );

            // Waits one frame after parenting so the mask's layout is in place before lines are
            // added to it.
            yield return 0;

            DORLABEX.DLGUI outer_group = base_gui.GetGUI( "Mask" );
            
            foreach( Vector2 end_pos in mLinePointList ) {
                // Every segment takes this component's object name.
                _CreateLine( name, start_pos, end_pos, outer_group );
                start_pos = end_pos;
            }

            yield return 0;

            // Collapses the mask so the line is hidden until _PlayMoveLineCharacter widens it.
            outer_group.SetWidth( 0.1f );
        }

        /// <summary>
        /// For each fruit log it adds three quarter-step points and then the fruit point, one grid
        /// width apart. Times are used as indices into the time log, clamped to its range.
        /// </summary>
        private void _CreatePointList() {
            List<GamePlayScore.ScoreLog> time_list = mPlayInfo.ScoreMng.ScoreLogListByTime;
            List<GamePlayScore.ScoreLog> fluit_list = mPlayInfo.ScoreMng.ScoreLogListByFruit;

            int prev_time = 0;
            float prev_pos_x = 0f;
            float grid_width = mGraphSystem.GetFluitsGridWidth();

            // When cleared, the last fruit log is left out here and the final segment is built
            // from the last time log instead.
            int count = fluit_list.Count;
            if( mClearFlg ) {
                count--;
            }

            if( count > 0 ) {
                foreach( int i in System.Linq.Enumerable.Range( 0, count ) ) {
                    GamePlayScore.ScoreLog data = fluit_list[ i ];
                    int time = (int)data.GetLogTime();
                    int sub = time - prev_time;

                    // Integer division: going from time 0 to 100 gives a step of 25, so samples
                    // are taken at 25, 50 and 75 and plotted at 1/4, 1/2 and 3/4 of the cell; a
                    // gap of 7 gives a step of 1.
                    int get_mid = sub / 4;
                    float time_width = grid_width / 4f;
                    foreach( int j in System.Linq.Enumerable.Range( 1, 3 ) ) {
                        // Clamping keeps the index inside the time log even when a log time is
                        // larger than the log's length.
                        int mid_point = Mathf.Clamp( prev_time + ( get_mid * j ), 0, time_list.Count - 1 );
                        GamePlayScore.ScoreLog mid_data = time_list[ mid_point ];
                        int mid_get_score = ( int ) mid_data.GetScoreInfo().Total;

                        mLinePointList.Add( new Vector2( prev_pos_x + ( j * time_width ), mGraphSystem.GetScorePosition( mid_get_score ) ) );
                    }
                    // グリッドの幅分足す
                    prev_pos_x += grid_width;
                    int get_score = ( int ) data.GetScoreInfo().Total;
                    mLinePointList.Add( new Vector2( prev_pos_x, mGraphSystem.GetScorePosition( get_score ) ) );
                    prev_time = time;
                }
            }

            // The cleared run ends with a segment 0.9 of a cell wide to the last time log,
            // followed by a point straight above or below it at the final score.
            if( mClearFlg && time_list.Count > 0 ) {
                GamePlayScore.ScoreLog last_data = time_list[ time_list.Count - 1 ];
                int last_time = (int)last_data.GetLogTime();
                int last_sub = last_time - prev_time;

                int last_get_mid = last_sub / 4;
                grid_width *= 0.9f;
                float last_time_width = grid_width / 4f;
                foreach( int j in System.Linq.Enumerable.Range( 1, 3 ) ) {
                    int mid_point = Mathf.Clamp( prev_time + ( last_get_mid * j ), 0, time_list.Count - 1 );
                    GamePlayScore.ScoreLog mid_data = time_list[ mid_point ];
                    int mid_get_score = ( int ) mid_data.GetScoreInfo().Total;

                    mLinePointList.Add( new Vector2( prev_pos_x + ( j * last_time_width ), mGraphSystem.GetScorePosition( mid_get_score ) ) );
                }
                prev_pos_x += grid_width;
                int last_get_score = ( int ) last_data.GetScoreInfo().Total;
                mLinePointList.Add( new Vector2( prev_pos_x, mGraphSystem.GetScorePosition( last_get_score ) ) );
                prev_time = last_time;

                // Same X as the previous point, so this last segment is vertical; the character
                // path drops it.
                mLinePointList.Add( new Vector2( prev_pos_x, mGraphSystem.GetScorePosition( mScore ) ) );
            }
            else {
                // Without a clear, the line ends half a cell past the last fruit at the final
                // score.
                float add_pos_x = prev_pos_x + ( grid_width / 2f );
                mLinePointList.Add( new Vector2( add_pos_x, mGraphSystem.GetScorePosition( mScore ) ) );
            }
        }

        /// <summary>
        /// Each segment is stretched to the distance between its endpoints and rotated to their
        /// angle: from (4,2) to (54,52) it is about 70.7 wide at 45 degrees.
        /// </summary>
        private void _CreateLine( string iLineName, Vector2 iBeginPos, Vector2 iEndPos, DORLABEX.DLGUI iParentGUI ) {
            GameObject obj = Instantiate<GameObject>( mModeDef.PrefabList[ 1 ] );
            obj.name = iLineName;

            iParentGUI.AddChild( obj );

            DORLABEX.DLGUI gui = obj.ToGUI();
            gui.SetPosition( iBeginPos );
            gui.SetWidth( Vector2.Distance( iBeginPos, iEndPos ) );

                Vector2 dir_vec = iEndPos - iBeginPos;
                float angle = Mathf.Rad2Deg * Mathf.Atan2( dir_vec.y, dir_vec.x );
                gui.SetRotateZ( angle );
        }

        /// <summary>
        /// Positions the score label at the score's graph height, fits its tag to the text, and
        /// adds a red grid line at the same height.
        /// </summary>
        private void _InitializeScore() {
            DORLABEX.DLGUI score_group = mBaseGUI.GetGUI( "OtherGroup/FieldGroup/ScoreGroup" );
            float pos_y = mGraphSystem.GetScorePosition( mScore );
            score_group.SetPositionY( pos_y );

            DORLABEX.DLGUI tag_gui = score_group.GetGUI( "Tag" );
            DORLABEX.DLGUI text_gui = tag_gui.GetGUI( "Text" );
            text_gui.SetText( mScore.NumberFormat() );
            // The tag is 64 units wider than the text to leave padding.
            tag_gui.SetWidth( text_gui.Components.Text.preferredWidth + 64f );

            GameObject grid = Instantiate<GameObject>( mModeDef.PrefabList[ 2 ] );
            grid.name = "ScoreGrid";
            grid.ToGUI().GetGUI( "Line" ).SetImageColor( Color.red );
            grid.SetParent( mGraphSystem.OuterGroupObject, false );

            grid.ToGUI().SetPositionY( pos_y );
        }

        /// <summary>
        /// Shows the hi-score marker and grid line only when the hi-score is below the graph's top
        /// value.
        /// </summary>
        private void _InitializeHiscore() {
            DORLABEX.DLGUI hiscore_group = mBaseGUI.GetGUI( "OtherGroup/FieldGroup/HiscoreGroup" );
            hiscore_group.Active = mGraphSystem.GetMaxScore() > mHiScore;

            if( hiscore_group.Active ) {
                hiscore_group.GetGUI( "LabelGroup/ScoreText" ).SetText( mHiScore.NumberFormat() );
                float pos_y = mGraphSystem.GetScorePosition( mHiScore );
                hiscore_group.SetPositionY( pos_y );

                GameObject grid = Instantiate<GameObject>( mModeDef.PrefabList[ 2 ] );
                grid.name = "HiscoreGrid";
                grid.SetParent( mGraphSystem.OuterGroupObject, false );
                grid.ToGUI().SetPositionY( pos_y );

                GameObject[] label_objs = mGraphSystem.ScoreLabelObjectList;
                // Despite the names, this is the band from pos_y - 40 to pos_y + 40 around the
                // hi-score line.
                float lowest = pos_y + 40;
                float highest = pos_y - 40;
                foreach( var obj in label_objs ) {
                    float label_pos_y = obj.ToGUI().GetPositionY();
                    // Hides the first score label strictly inside that band so it does not overlap
                    // the hi-score label, and stops there.
                    if( lowest > label_pos_y && highest < label_pos_y ) {
                        obj.ToGUI().SetAlpha( 0 );
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the five characters at 0, 1, 1.28, 1.56 and 1.84 seconds. After each wait it
        /// stops if _Terminate has cleared the coroutine list.
        /// </summary>
        private IEnumerator _InitializeModels() {
            mCoroutineList.Add( StartCoroutine( _PlayMoveLineCharacter( PCE2.CharacterModel.ModelList.Pacman, 0 ) ) );
            yield return new WaitForSeconds( 1f );
            if( mCoroutineList.Count == 0 ) {
                yield break;
            }

            mCoroutineList.Add( StartCoroutine( _PlayMoveLineCharacter( PCE2.CharacterModel.ModelList.Akabei, 1 ) ) );
            yield return new WaitForSeconds( 4f * 0.07f );
            if( mCoroutineList.Count == 0 ) {
                yield break;
            }

            mCoroutineList.Add( StartCoroutine( _PlayMoveLineCharacter( PCE2.CharacterModel.ModelList.Pinky, 2 ) ) );
            yield return new WaitForSeconds( 4f * 0.07f );
            if( mCoroutineList.Count == 0 ) {
                yield break;
            }

            mCoroutineList.Add( StartCoroutine( _PlayMoveLineCharacter( PCE2.CharacterModel.ModelList.Aosuke, 3 ) ) );
            yield return new WaitForSeconds( 4f * 0.07f );
            if( mCoroutineList.Count == 0 ) {
                yield break;
            }
            mCoroutineList.Add( StartCoroutine( _PlayMoveLineCharacter( PCE2.CharacterModel.ModelList.Guzuta, 4 ) ) );
        }

        /// <summary>
        /// Loops one character forever: it runs the point path from off-graph, then rises (cleared)
        /// or falls off screen, then waits for the shared restart.
        /// </summary>
        private IEnumerator _PlayMoveLineCharacter( PCE2.CharacterModel.ModelList iModelList, int iIndex ) {
            DORLABEX.DLGUI mask = null;
            // Only the first character reveals the line through the mask.
            if( iModelList == PCE2.CharacterModel.ModelList.Pacman ) {
                mask = new DORLABEX.DLGUI( mGraphSystem.OuterGroupObject, "LineGraphMask/Mask" );
            }

            yield return 0;

            ResultCharacter model = GameFramework.Instance.CreateResultCharacter( iModelList );

            // Works on a copy, so the shared points stay unchanged for the other characters.
            List<Vector2> point_list = new List<Vector2>( mLinePointList.ToArray() );
            // Starts the path at the graph origin.
            point_list.Insert( 0, Vector2.zero );
            // Removes the final vertical point of a cleared run; the character's rise replaces it.
            if( mClearFlg ) {
                point_list.RemoveAt( point_list.Count - 1 );
            }
            
            while( true ) {
                // Each lap begins below and to the left of the origin.
                Vector2 base_pos = new Vector2( -20, -20 );
                model.Pos = _GetCharacterPostion( base_pos );
                model.CurrDir = Direction.DIR.RIGHT;

                // Holds the last X positions so the mask follows six frames behind the character.
                List<float> pos_list = new List<float>();
				yield return 0;

                foreach( Vector2 end_pos in point_list ) {
                    Vector2 vec = end_pos - base_pos;
                    float time = 0f;
                    // Segment duration in seconds at CHARACTER_MOVE_SPEED.
                    float max_time = Vector2.Distance( base_pos, end_pos ) / CHARACTER_MOVE_SPEED;

                    while( time < max_time ) {
                        // Advances a fixed 0.016 per frame instead of Time.deltaTime, so path
                        // speed follows the frame count.
                        time += 0.016f;
                        if( time > max_time ) {
                            time = max_time;
                        }

                        float time_rate = time / max_time;
                        Vector2 set_pos = base_pos + ( vec * time_rate );
                        model.Pos = _GetCharacterPostion( set_pos );

                        if( mask != null ) {
                            // Once six positions are buffered, the mask is set to the oldest of
                            // them.
                            if( pos_list.Count == 6 ) {
                                float width = pos_list[ 0 ];
                                pos_list.RemoveAt( 0 );
                                if( width > 0 ) {
                                    mask.SetWidth( width );
                                }
                            }
                            pos_list.Add( set_pos.x );
                        }

                        yield return 0;
                    }
                    base_pos = end_pos;
                }

                if( mask != null && pos_list.Count > 0 ) {
                    // After the path ends, the mask is widened 5 units past the last X so the
                    // line's end shows.
                    mask.SetWidth( pos_list[ pos_list.Count - 1 ] + 5f );
                }

                // 上に上がるかしたに下がるか
                float move_y = 0f;
                DORLABEX.DLEasingManager manager;
                if( mClearFlg ) {
                    manager = new DORLABEX.DLEasingManager( DORLABEX.DLEasing.Type.EASING_TYPE_QUAD, DORLABEX.DLEasing.InOutType.EASING_INOUT_TYPE_OUT );
                    // Rises to Y 1280 with quadratic ease-out over |distance|/1000 seconds: from Y
                    // 280 that is 1000 units in 1 second.
                    move_y = 1280f - base_pos.y;
                    manager.EndTime = Mathf.Abs( move_y ) / 1000f;
                    model.CurrDir = Direction.DIR.UP;
                }
                else {
                    manager = new DORLABEX.DLEasingManager( DORLABEX.DLEasing.Type.EASING_TYPE_CUBIC, DORLABEX.DLEasing.InOutType.EASING_INOUT_TYPE_IN );
                    // Falls to Y -1280 with cubic ease-in over |distance|/1200 seconds.
                    move_y = -1280 - base_pos.y;
                    manager.EndTime = Mathf.Abs( move_y ) / 1200f;
                    model.CurrDir = Direction.DIR.DOWN;
                }

                {
                    float time = 0;
                    Vector2 add = new Vector2( 0f, move_y );
                    while ( time < manager.EndTime  ) {
                        yield return 0;
                        time += Time.deltaTime;
                        if( time > manager.EndTime ) {
                            time = manager.EndTime;
                        }
                        manager.Time = time;
                        model.Pos = _GetCharacterPostion( base_pos + add * manager.Position );
                    }
                }

                // Marks this character done; clearing mask stops later laps from resizing the
                // line.
                mWaitFlgList[ iIndex ] = true;
                mask = null;

                // 先頭以外は待機
                if( iIndex == 0 ) {
                    // Character 0 resets the other flags and then waits until all five are set
                    // before releasing the rest.
                    mGoFlg = false;
                    mWaitFlgList[ 1 ] = false;
                    mWaitFlgList[ 2 ] = false;
                    mWaitFlgList[ 3 ] = false;
                    mWaitFlgList[ 4 ] = false;

                    while( true ) {
                        yield return 0;
                        // 全員待機中なら回す
                        if( mWaitFlgList[ 0 ] && mWaitFlgList[ 1 ] && mWaitFlgList[ 2 ] && mWaitFlgList[ 3 ] && mWaitFlgList[ 4 ] ) {
                            break;
                        }
                    }
                    mWaitFlgList[ 0 ] = false;
                    mGoFlg = true;
                }
                else {
                    while( !mGoFlg ) {
                        yield return 0;
                    }
                    // Each other character waits 1 + 0.28 × index seconds after the release: index
                    // 2 waits 1.56 seconds.
                    yield return new WaitForSeconds( 1 + ( 4 * 0.07f ) * iIndex );
                }
            }
        }

        /// <summary>
        /// Maps a graph-space position into the character world box and subtracts the current
        /// scroll. With a field of (1000, 500), position (500, 250), ScaleWidth 1 and no scroll,
        /// the result is (1.75, 0, 0).
        /// </summary>
        private Vector3 _GetCharacterPostion( Vector2 iPosition ) {

            Vector2 field_size = mGraphSystem.GetFieldSize();
            Vector2 scale_pos = new Vector2( iPosition.x / field_size.x, iPosition.y / field_size.y );

            Vector3 set_pos = new Vector3( CHARACTER_FIELD_SIZE.x * scale_pos.x * mGraphSystem.ScaleWidth, CHARACTER_FIELD_SIZE.y * scale_pos.y, 0 );
            // Converts the UI scroll offset to world units so characters move with the scrolled
            // graph.
            Vector3 subtract_pos = new Vector3( CHARACTER_FIELD_SIZE.x * ( mScrollPosition / field_size.x ) * mGraphSystem.ScaleWidth, 0, 0 );

            return set_pos + CHARACTER_FIELD_POS - subtract_pos;
        }

        /// <summary>
        /// Returns true only when the replay type is none of the attract demo, score-attack demo,
        /// score-attack exit and ranking-board exit types, which is when the full result is shown.
        /// </summary>
        private bool CheckNothingToDo() {
            if( Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.ATRACT_DEMO &&
                Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.SA_DEMO &&
                Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.SCORE_ATTACK_EXIT &&
                Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.RANKINGBOARD_EXIT
                ) {
                return true;
            }
            return false;
        }


        protected override string PrefabName {
            get { return "ModeLineGraphResult"; }
        }
        protected override string PrefabPath {
            get { return "Score/Result/Prefabs/ModeLineGraphResult"; }
        }
    }
}
