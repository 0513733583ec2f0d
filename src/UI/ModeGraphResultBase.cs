/*
 * Base for result screens that draw a scrollable grid graph. Initialization parents the UI under
 * the result canvas, raises the result camera and reads play info. It then gets data from derived
 * classes through _InitializeData, _GetFruitsGridVal and _GetScoreGridList, and _InitializeGrid
 * passes that data to GridGraphSystem. Two frames later it reads the graph's ExpandWidth; if that
 * is positive, left and right inputs scroll the graph through _MoveScroll within 0..ExpandWidth.
 * mScrollPosition is protected so derived classes can offset other content by the current scroll,
 * and _EndScene lowers the camera depth again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORLABEX;

namespace UI {
    public class ModeGraphResultBase : ModeDLBase {
        /// <summary>
        /// Distance in graph units that one left or right scroll input moves the graph.
        /// </summary>
        private const float SCROLL_MOVE_VAL = 20;

        protected GridGraphSystem mGraphSystem;
        protected GamePlayInfo mPlayInfo;
        /// <summary>
        /// Graph X position captured after the anchors are moved; every scroll position is applied
        /// as an offset from it.
        /// </summary>
        private float mScrollInitPos;
        /// <summary>
        /// Current scroll offset, always kept between 0 and mMaxScrollPosition by _MoveScroll.
        /// </summary>
        protected float mScrollPosition;
        /// <summary>
        /// Stays 0 unless the graph's ExpandWidth is positive, which leaves the clamp range empty
        /// and blocks scrolling.
        /// </summary>
        private float mMaxScrollPosition;
        private DORLABEX.DLGUI mGraphGUI;
        protected bool mLineFlg = true;


        protected override IEnumerator _Initialize() {
            // リザルトキャンバスのルートオブジェクトをセットする
            GameObject result_canvas = GameObject.Find( "ResultCanvas" );
            // The second argument keeps the object's local layout instead of its world position
            // when it is reparented.
            mBaseGUI.SetParent( result_canvas, false );

            // リザルトカメラのDepthを変更
            GameObject camera = GameObject.Find( "Camera" );
            Camera result_camera = camera.FindObject( "Result Camera" ).GetComponent<Camera>();
            // Depth 30 draws the result camera over the others during the result; _EndScene sets
            // it back to 12.
            result_camera.depth = 30;

            // GameFrameworkのインターフェースゲットする
            if( GameFramework.Instance != null ) {
                // mPlayInfo stays null when there is no framework instance, so derived
                // _InitializeData overrides that read it depend on the framework being present.
                mPlayInfo = GameFramework.Instance.GetGamePlayInfo();
            }

            // Data must be loaded before the grid is built, because _InitializeGrid calls the
            // overridable getters that read it.
            _InitializeData();
            _InitializeGrid();

            // OKボタン処理の登録
            mLevelInputProcMap.Add( HumanInput.SystemInputLabel.OK, () => {
                SingletonMonoBehaviour<SoundManager>.Instance.Play( CommonSETagEnum.CommonSETag.Credit );
                mButtonDisplay.Decide( ButtonDisplayPosition.BOTTOM_RIGHT );
                End( false );
            } );

            // 初期化から数フレーム後のグラフのサイズを元にスクロール範囲を設定する
            yield return 0;
            yield return 0;
            // ExpandWidth is how far the graph extends past the visible width; scrolling is only
            // wired up when it is positive.
            if( mGraphSystem.ExpandWidth > 0 ) {
                // スコアが画面幅を超えた場合は以下の処理を行う
                mMaxScrollPosition = mGraphSystem.ExpandWidth;

                // 左右キーイベントを追加
                mLevelInputProcMap.Add( HumanInput.SystemInputLabel.RSL, () => {
                    _MoveScroll( -SCROLL_MOVE_VAL );
                } );
                mLevelInputProcMap.Add( HumanInput.SystemInputLabel.RSR, () => {
                    _MoveScroll( SCROLL_MOVE_VAL );
                } );

                // ヘッダーの幅を調整
                DORLABEX.DLGUI header_group = mGraphSystem.gameObject.ToGUI().GetGUI( "HeaderGroup" );
                // Makes the header 15 units narrower when the graph scrolls.
                header_group.SetWidth( header_group.GetWidth() - 15 );

                // センターボタンをスコアリザルトボタンに変更
                mModeDef.CenterButton = "Button_ScoreResult";
            }
        }

        /// <summary>
        /// Undoes the depth change made in _Initialize so the result camera no longer draws over
        /// the others.
        /// </summary>
        protected override IEnumerator _EndScene() {
            // リザルトカメラのDepthを変更
            Camera camera = GameObject.Find( "Camera/Result Camera" ).GetComponent<Camera>();
            camera.depth = 12;

            yield return 0;
        }
        protected virtual void _InitializeData() {
        }

        /// <summary>
        /// Default of zero fruit cells; derived classes override this to size the fruit grid.
        /// </summary>
        protected virtual int _GetFruitsGridVal() {
            return 0;
        }
        /// <summary>
        /// Default empty list of score grid lines; derived classes override it with the score
        /// values to mark.
        /// </summary>
        protected virtual List<int> _GetScoreGridList() {
            return new List<int>();
        }

        private void _InitializeGrid() {
            mGraphSystem = mBaseGUI.FindObject( "GridGraphSystem" ).GetComponent<GridGraphSystem>();
            mGraphSystem.Initialize();

            // Wraps the scrolling graph content inside the masked group, which is the object
            // _MoveScroll moves.
            mGraphGUI = new DORLABEX.DLGUI( mGraphSystem.gameObject, "GraphGroup/Mask/Graph" );

            // アンカーを左下に移動
            Vector2 graph_size = mGraphGUI.GetSize();
            RectTransform graph_rect = mGraphGUI.RectTransform;
            Vector2 zero_vec = Vector2.zero;
            // With both anchors at the bottom-left corner, positions set later are measured from
            // that corner.
            mGraphGUI.RectTransform.anchorMax = zero_vec;
            graph_rect.anchorMin = zero_vec;

            // サイズはアンカー移動し左下に移動する前のサイズを設定する
            mGraphGUI.SetSize( graph_size );
            // Read after the size is restored, so the baseline matches the final layout.
            mScrollInitPos = mGraphGUI.GetPositionX();

            _IntiializeFruitsGrid();
            _InitializeScoreGrid();
        }
        
        /// <summary>
        /// Builds the sprite list from the fruit sprite table, cycling when there are more cells
        /// than sprites: 10 cells with 8 sprites use indices 0..7, then 0 and 1.
        /// </summary>
        private void _IntiializeFruitsGrid() {
            // フルーツグリッドを初期化
            int fruits_val = _GetFruitsGridVal();

            List<Sprite> sprite_list = new List<Sprite>();
            Sprite[] fruits_list = DisplayGame.GetFruitSprites();

            foreach( var i in Enumerable.Range( 0, fruits_val ) ) {
                sprite_list.Add( fruits_list[ i % fruits_list.Length ] );
            }

            mGraphSystem.CreateFruitsGrid( sprite_list );
        }
        private void _InitializeScoreGrid() {
            // スコアグリッドを初期化
            mGraphSystem.CreateScoreGrid( _GetScoreGridList() );
        }

        /// <summary>
        /// Clamps the new offset and only moves the graph if it changed. Example: at 0 with a
        /// maximum of 300, a move of -20 clamps to 0 and nothing happens; a move of +20 sets the
        /// graph X to mScrollInitPos - 20.
        /// </summary>
        private void _MoveScroll( float iMoveVal ) {
            float set_pos = Mathf.Clamp( mScrollPosition + iMoveVal, 0 , mMaxScrollPosition );
            if( mScrollPosition != set_pos ) {
                mGraphGUI.SetPositionX( -set_pos + mScrollInitPos );
                mScrollPosition = set_pos;
            }
        }
    }
}
