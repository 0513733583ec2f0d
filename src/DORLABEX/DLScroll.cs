/*
 * Builds and runs a recycling scroll list on top of Unity's ScrollRect. ResetItems creates a fixed
 * grid of item prefabs, with groups along the scroll axis and items across it. A display manager
 * maps the current scroll position onto virtual line extents and calls _DisplayInItem and
 * _DisplayOutItem, so a group manager locks and unlocks those groups while RefreshItem fills them
 * with data. _InitializeCoroutine creates the ScrollRect reference and the managers, and the
 * public position methods need it to have run first. Positions are distances from the list start,
 * clamped to 0..mMaxScrollPosition unless ScrollLoop is set. Update snaps to the nearest adhesion
 * line once motion settles, or watches a running tween and fires FinishAdhesion or FinishAnimation
 * when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


namespace DORLABEX
{
    // スクロールUI
    public class DLScroll : DLCustomGUIBase
    {
        //=========================================================================
        /// <summary>
        /// 整列ライン
        /// </summary>
        [Serializable]
        public class AdhesionLine
        {
            /// <summary>
            /// スクロール枠の表示位置(0~1)
            /// </summary>
            [SerializeField]
            [Range( 0f, 1f )]
            public float Position;

            /// <summary>
            /// 表示位置アイテムピボット(0~1)
            /// </summary>
            [SerializeField]
            [Range( 0f, 1f )]
            public float ItemPivot;
        }

        //=========================================================================
        /// <summary>
        /// スクロールの向き
        /// </summary>
        public enum ScrollDirectionKind
        {
            VerticalScroll,         // 縦スクロール
            HorizontalScroll,       // 横スクロール
        }

        //=========================================================================
        /// <summary>
        /// 固定方向の余剰スペース配置
        /// </summary>
        public enum FixedDirectionRemainSpaceKind
        {
            /// <summary>
            /// Also chosen for DistributePadding and DistributeAll whenever the fixed direction
            /// holds exactly one item, so the leftover space is split in half on each side.
            /// </summary>
            DistributeEdge,         // 端
            DistributePadding,      // 項目間
            DistributeAll,          // 端と項目間
            /// <summary>
            /// Leaves item spacing at Padding; the leftover space stays after the last item.
            /// </summary>
            DistributeNone,         // 配置しない
        }

        //=========================================================================
        /// <summary>
        /// スクロールを表示して各項目に配置されたオブジェクトのデータを更新する時に
        /// 発するイベント
        /// </summary>
        [Serializable]
        public class DLScrollRefreshItemEvent : UnityEvent <int, int, GameObject, DLScroll> { }

        //=========================================================================
        /// <summary>
        /// スクロールが自動で移動終了した時に発するイベント
        /// </summary>
        [Serializable]
        public class DLScrollFinishAutoMovementEvent : UnityEvent <Boolean, DLScroll> { }

        //=========================================================================
        /// <summary>
        /// スクロールがアドヒージョンが終了した時に発するイベント
        /// </summary>
        [Serializable]
        public class DLScrollFinishAdhesionEvent : UnityEvent <int, int, DLScroll> { }

        //=========================================================================
        // 作成時に使用する情報
        private class CreateItemImpl
        {
            // インナー向き情報
            public class DirectionInfo
            {
                /// <summary>
                /// Size of one prefab item along this axis, read from the prefab's rect size.
                /// </summary>
                public float mItemSize;
                /// <summary>
                /// Size of the scroll view along this axis; this is the space the items must fill.
                /// </summary>
                public float mDisplaySize;
                public float mPadding;
                /// <summary>
                /// Number of objects to create along this axis: groups for the scroll direction,
                /// items per group for the fixed direction.
                /// </summary>
                public int mItemVal;
            }

            // 作成用アイテムプレファブ
            public DLGUI mItemPrefab;

            // 表示領域のDLGUI
            public DLGUI mDLScroll;

            // アイテムグループのDLGUI
            public DLGUI mItemGroup;

            // スクロール方向の情報
            public DirectionInfo mScrollDirectionInfo = null;

            // スクロール逆方向の情報
            public DirectionInfo mNonScrollDirectionInfo = null;

            // 空のオブジェクト
            public GameObject mEmptyObject;
            
            // グループ間の余白
            public Vector2 mGroupPadding;

            // アイテム間の余白
            public Vector2 mItemPadding;

            // グループ配置の開始位置
            public Vector2 mGroupBeginPos;

            // アイテム配置の開始位置
            public Vector2 mItemBeginPos;
        }

        //=========================================================================
        /// <summary>
        /// 作成するアイテムの数
        /// </summary>
        public int ScrollItemVal = 1;

        /// <summary>
        /// アイテム配置間のパディング
        /// </summary>
        public Vector2 Padding = Vector2.zero;

        /// <summary>
        /// 固定される方向のアイテム数
        /// </summary>
        public int FixedDirectionItemVal = 1;

        /// <summary>
        /// 固定される方向のアイテム数の上限数
        /// </summary>
        public int FixedDirectionItemMax = 10;

        /// <summary>
        /// スクロールのプレハブ
        /// </summary>
        public GameObject ScrollItemPrefab;

        /// <summary>
        /// スクロール向き
        /// </summary>
        public ScrollDirectionKind ScrollDirection = ScrollDirectionKind.VerticalScroll;
                
        /// <summary>
        /// スクロールループフラグ
        /// </summary>
        public bool ScrollLoop = false;

        /// <summary>
        /// スクロールバー
        /// </summary>
        public Scrollbar ScrollBar = null;
        
        /// <summary>
        /// 項目のデータを更新する時に発する
        /// </summary>
        public DLScrollRefreshItemEvent RefreshItem = null;

        /// <summary>
        /// スクロール自動移動終了時に発する
        /// </summary>
        public DLScrollFinishAutoMovementEvent FinishAnimation = null;

        /// <summary>
        /// 先頭のマージン
        /// </summary>
        public float HeaderMargin = 0;

        /// <summary>
        /// アドヒージョンラインリスト
        /// </summary>
        public List <AdhesionLine > AdhesionLineList = new List <AdhesionLine >();

        /// <summary>
        /// 末尾のマージン
        /// </summary>
        public float FooterMargin = 0;

        /// <summary>
        /// 固定方向の自動調整を行うかどうか
        /// </summary>
        public bool FixedDirectionItemAuto = false;
        
        /// <summary>
        /// 固定方向の余剰スペース配置
        /// </summary>
        public FixedDirectionRemainSpaceKind FixedDirectionRemainSpace;
        
        /// <summary>
        /// スクロールがアドヒージョンが終了した時に発するイベント
        /// </summary>
        public DLScrollFinishAdhesionEvent FinishAdhesion = null;

        //=========================================================================
        // 各コンポーネントの取得
        private int                     mStatus = 0;
        /// <summary>
        /// Found by name under this object in _InitializeCoroutine; its size is the visible field
        /// used for mMaxScrollPosition.
        /// </summary>
        private DLGUI                   mScrollGroup;
        /// <summary>
        /// The content rect that the ScrollRect moves. Its Y equals the scroll position for
        /// vertical lists, and its X equals minus the position for horizontal ones.
        /// </summary>
        private DLGUI                   mItemGroup;
        /// <summary>
        /// Only set when a scrollbar is used without looping. IsCollideScrollArea treats a press on
        /// it like a press on the list.
        /// </summary>
        private DLGUI                   mScrollBarGroup;
        /// <summary>
        /// Touch filter shown while a tween that must not be cancelled by touch is running, and
        /// hidden again by CancelAnimation and when a tween ends.
        /// </summary>
        private DLGUI                   mCheckTouchFilter;
        private ScrollRect              mScroll;
        /// <summary>
        /// Line index of the adhesion tween in flight, reported through FinishAdhesion when it
        /// ends; -1 means none.
        /// </summary>
        private int                     mAdhesionIndex = -1;
        private int                     mAdhesionPageIndex = -1;

        // 初期作成サイズ
        private float                    mDefaultSize;

        // 各マネージャー
        private DLScrollItemDisplayManager      mDisplayManager;
        /// <summary>
        /// Owns the instantiated groups and lends them to display IDs through Lock and UnLock.
        /// </summary>
        private DLScrollItemGroupManager        mItemGroupManager;

        // 制御位置
        private float                   mCurrentPosition;

        // 制御上限値
        private float                   mMaxScrollPosition;

        // アドヒージョン遷移チェック
        private bool                    mCheckAdhesionFlg = false;
        /// <summary>
        /// Position at which the last snap or tween finished. _CheckAdhesion starts a new snap
        /// check only after the position moves away from it.
        /// </summary>
        private float                   mMemoryPosition;

        // for Initialize
        private CreateItemImpl          mCreateItemImpl;
        
        //=========================================================================
        // コンストラクタ
        public DLScroll()
        {
            IsInitializerCoroutine = true;
        }

        //=========================================================================
        // 判定系

        /// <summary>
        /// スクロールが初期化されているかどうかの取得
        /// </summary>
        public bool IsInitialized()
        {
            // mScroll is assigned only in _InitializeCoroutine, so this stays false until that
            // coroutine has passed its first yield.
            return mScroll != null;
        }

        //=========================================================================
        // 更新系
        
        /// <summary>
        /// スクロールのリセット
        /// </summary>
        public void ResetScroll()
        {
            // Recomputes content length and mMaxScrollPosition first, so the clamp below uses the
            // new range. For example, shrinking the list from a range of 800 to one of 300 pulls a
            // position of 600 back to 300.
            _RefreshScrollGroupSize();
            mCurrentPosition = Mathf.Clamp( mCurrentPosition, 0.0f, mMaxScrollPosition );
            if ( mScroll.vertical )
            {
                mItemGroup.SetPositionY( mCurrentPosition );
            }
            else
            {
                // Horizontal content moves left as the position grows, hence the negated X.
                mItemGroup.SetPositionX( -mCurrentPosition );
            }
            _ChangeScrollPosition( mCurrentPosition );

            if ( ScrollBar != null && ScrollBar.targetGraphic != null )
            {
                // Hides only the scrollbar handle graphic when everything fits (range 0) and shows
                // it again when there is something to scroll.
                ScrollBar.targetGraphic.gameObject.SetActive( ( mMaxScrollPosition > 0.0f ) );
            }
        }

        /// <summary>
        /// スクロール(ScrollRect)の有効フラグを設定。スクロールバーにも作用する。
        /// </summary>
        public void SetValidScroll( bool iValidFlg )
        {
            // Disabling the ScrollRect stops drag input. Enabling it shows the handle graphic
            // again even when ResetScroll had hidden it for a zero range.
            mScroll.enabled = iValidFlg;

            if ( ScrollBar != null && ScrollBar.targetGraphic != null )
            {
                ScrollBar.targetGraphic.gameObject.SetActive( iValidFlg );
            }
        }
        
        /// <summary>
        /// スクロールのストップ
        /// </summary>
        public void StopScroll()
        {
            mScroll.StopMovement();
        }

        /// <summary>
        /// 外部からの更新
        /// </summary>
        public override void Refresh()
        {
            // Clears both managers, then replays the current position through the display manager,
            // so the lines in view there are requested again through the callbacks.
            mDisplayManager.Reset();
            mItemGroupManager.Reset();
            _ChangeScrollPosition( mCurrentPosition );
        }

        /// <summary>
        /// 表示項目数を設定する
        /// </summary>
        public void SetDisplayItemVal( int iItemVal, float iPosition = 0 )
        {
            // Any running tween is cancelled and ScrollRect inertia stopped, so neither moves the
            // list while the virtual lines are rebuilt.
            CancelAnimation();
            
            StopScroll();
            DLScrollItemVirtualManager virtual_group = mDisplayManager.GetScrollItemVirtualManager();
            virtual_group.ClearItem();
            
            // Converts item count to line count by rounding up. For example, 10 items with 3 per
            // line gives 10 / 3 = 3, remainder 1, so 4 lines.
            int val = iItemVal / FixedDirectionItemVal;
            
            if ( iItemVal % FixedDirectionItemVal != 0 )
            {
                val++;
            }
            if ( val > 0 )
            {
                // The first line uses HeaderMargin as its gap and the later lines use the
                // scroll-axis Padding. Every line is mDefaultSize long, as measured from the
                // prefab by ResetItems.
                virtual_group.AddItem( mDefaultSize, HeaderMargin );

                float margin = mScroll.vertical?Padding.y:Padding.x;
                for ( int i = 0; i < val-1; i++ )
                {
                    virtual_group.AddItem( mDefaultSize, margin );
                }
            }
            if ( HeaderMargin > 0 )
            {
                // Shifts the virtual lines by HeaderMargin; a zero margin skips the call.
                virtual_group.DisplaceOffset( HeaderMargin );
            }

            // ScrollItemVal keeps the item count rather than the line count, and _DisplayInItem
            // uses it to hide the unused slots in the last line.
            ScrollItemVal = iItemVal;
            mCurrentPosition = iPosition;
            ResetScroll();
        }

        /// <summary>
        /// 表示項目数,項目配置を設定する
        /// </summary>
        public void SetDisplayItem( List <float > iItemSizeList, float iPosition = 0 )
        {
            // Turns plain sizes into begin/end extents separated by the scroll-axis Padding. For
            // example, sizes [100, 50] with padding 10 give [0,100] and [110,160].
            List <DLScrollItemVirtualManager.VirtualItemInfo > item_info_list = new List <DLScrollItemVirtualManager.VirtualItemInfo >();
            float add_val   = 0.0f;
            float margin    = ( mScroll.vertical ) ? Padding.y : Padding.x;
            foreach( float item_val in iItemSizeList )
            {
                DLScrollItemVirtualManager.VirtualItemInfo info = new DLScrollItemVirtualManager.VirtualItemInfo();
                info.mBegin    = add_val;
                info.mEnd      = info.mBegin + item_val;
                item_info_list.Add( info );

                add_val = info.mEnd + margin;
            }

            SetDisplayItem( item_info_list, iPosition );
        }

        /// <summary>
        /// 表示項目数,項目配置を設定する（配置は別途生成する必要あり）
        /// </summary>
        public void SetDisplayItem( List <DLScrollItemVirtualManager.VirtualItemInfo > iItemInfoList, float iPosition = 0 )
        {
            CancelAnimation();
            
            DLScrollItemVirtualManager virtual_group = mDisplayManager.GetScrollItemVirtualManager();
            virtual_group.ClearItem();
            // Unlike SetDisplayItemVal, this does not stop ScrollRect inertia, and each entry
            // becomes one line with the given extents.
            virtual_group.SetItemList( iItemInfoList );

            if ( HeaderMargin > 0 )
            {
                virtual_group.DisplaceOffset( HeaderMargin );
            }

            // Here each list entry counts as one item, so the count is taken directly from the
            // list.
            ScrollItemVal = iItemInfoList.Count;
            mCurrentPosition = iPosition;

            ResetScroll();
        }
        

        /// <summary>
        /// アイテムオブジェクトリストの取得
        /// </summary>
        public GameObject[,] GetItemObjectList()
        {
            return mItemGroupManager.GetItemObjectList();
        }

        /// <summary>
        /// アイテム情報のオフセット取得。※該当の内部index - 戻り値 == visibleObjectsのインデックスとなる。
        /// </summary>
        public int GetItemOffset()
        {
            return mDisplayManager.GetMinDisplayID();
        }

        //=========================================================================
        // 取得系での位置制御

        /// <summary>
        /// 指定位置に移動
        /// </summary>
        public void SetPosition( float iPosition )
        {
            // Stops a cancellable tween first so it does not overwrite the jump. The position is
            // not clamped here, so callers pass a value inside the range themselves.
            CancelAnimation();

            if ( mScroll.vertical )
            {
                mItemGroup.SetPositionY( iPosition );
            }
            else
            {
                mItemGroup.SetPositionX( -iPosition );
            }
            _ChangeScrollPosition( iPosition );
        }

        /// <summary>
        /// 最近アドヒージョンラインの位置取得
        /// </summary>
        public float GetNearAdhesionPosition()
        {            
            // Returns -1 when there are no adhesion lines, no items, or the nearest line is
            // already within 0.5 units of the current position.
            if ( AdhesionLineList.Count > 0 && ScrollItemVal > 0 )
            {
                float length = 0;
                int item_index = 0;
                int page_index = 0;
                _GetNearAdhesionLength( out length, out item_index, out page_index );
                if ( Mathf.Abs( length ) > 0.5f )
                {
                    return mCurrentPosition + length;
                }
            }
            return -1;
        }

        /// <summary>
        /// 現在位置の取得
        /// </summary>
        public float GetPosition()
        {
            return mCurrentPosition;
        }

        /// <summary>
        /// 位置の上限値の取得
        /// </summary>
        public float GetMaxPosition()
        {
            return mMaxScrollPosition;
        }

        /// <summary>
        /// 指定ラインのアイテムを中心配置になるポジションを取得
        /// </summary>
        public void SetFittingPosition( int iLineIndex, float iItemPivot, float iFieldPivot )
        {
            // The position is computed by the display manager from the line's pivot and the field
            // pivot. Outside loop mode it is clamped to 0..mMaxScrollPosition before jumping.
            float position = mDisplayManager.GetFittingPosition( iLineIndex, iItemPivot, iFieldPivot, mCurrentPosition, ScrollLoop );
            if ( !ScrollLoop && !ScrollLoop )
            {
                if ( position < 0.0f )
                {
                    position = 0.0f;
                }
                else if ( position > mMaxScrollPosition )
                {
                    position = mMaxScrollPosition;
                }
            }
            SetPosition( position );
        }


        /// <summary>
        /// 表示領域のポジションを取得
        /// </summary>
        /// <returns>第1引数から表示した時に移動する数値。該当ラインの顕示不足.正しい値ではない</returns>
        /// <param name="iLineIndex">ラインインデックス</param>
        public float GetScrollDisplayAreaPosition( int iLineIndex )
        {
            // 簡易的だが表示位置端のポジション数値を取得し判定
            float begin = mDisplayManager.GetFittingPosition( iLineIndex, 0, 0, mCurrentPosition, ScrollLoop );
            // begin is the position that puts the line's start at the field's start, and end puts
            // its end at the field's end.
            float end = mDisplayManager.GetFittingPosition( iLineIndex, 1, 1, mCurrentPosition, ScrollLoop );
            if ( begin < mCurrentPosition )
            {
                // A begin before the current position means the line starts before the visible
                // field, so the answer is to scroll back to begin. An end after it means to scroll
                // forward to end. -1 means neither test matched.
                return begin;
            }
            else
            if ( end > mCurrentPosition )
            {
                return end;
            }
            return -1;
        }

        /// <summary>
        /// 指定速度を基に移動処理開始
        /// </summary>
        public void PlayAnimationScrollFromSpeed( float iPosition, float iSpeed, bool iTouchCancelFlg, DLEasing.Type iEasingTypeKind, DLEasing.InOutType iEasingInOutTypeKind )
        {
            // A limit of -1 means the duration is not capped.
            PlayAnimationScrollFromSpeed( iPosition, iSpeed, -1, iTouchCancelFlg, iEasingTypeKind, iEasingInOutTypeKind );
        }

        /// <summary>
        /// 指定速度を基に移動処理開始
        /// </summary>
        public void PlayAnimationScrollFromSpeed( float iPosition, float iSpeed, float iLimitTime, bool iTouchCancelFlg, DLEasing.Type iEasingTypeKind = DLEasing.Type.EASING_TYPE_SINE, DLEasing.InOutType iEasingInOutTypeKind = DLEasing.InOutType.EASING_INOUT_TYPE_OUT )
        {
            // A zero or negative speed starts nothing, which also keeps the division below from
            // using it.
            if ( iSpeed <= 0 )
            {
                return;
            }

            // 範囲制限
            if ( !ScrollLoop )
            {
                iPosition = Mathf.Clamp( iPosition, 0, mMaxScrollPosition );
            }

            if ( iLimitTime == 0.0f )
            {
                // With a zero limit the list jumps straight to the target first. The tween started
                // below then has zero duration.
                SetPosition( iPosition );
            }

            // 移動処理スタート
            float speed_diff = Mathf.Abs( iPosition - mCurrentPosition );
            // Duration is distance over speed. For example, 300 units at 600 per second gives 0.5
            // seconds, and a limit of 0.3 cuts it to 0.3.
            float time = speed_diff / iSpeed;
            if ( iLimitTime > 0 && time > iLimitTime )
            {
                time = iLimitTime;
            }
            // Status 2 marks a program-driven move. Its sign is set by _PlayAnimationScroll from
            // iTouchCancelFlg.
            _PlayAnimationScroll( iPosition, time, iTouchCancelFlg, 2, iEasingTypeKind, iEasingInOutTypeKind );
        }

        /// <summary>
        /// 指定時間を使って移動処理開始
        /// </summary>
        public void PlayAnimationScrollFromTime( float iPosition, float iTime, bool iTouchCancelFlg, DLEasing.Type iEasingTypeKind = DLEasing.Type.EASING_TYPE_SINE, DLEasing.InOutType iEasingInOutTypeKind = DLEasing.InOutType.EASING_INOUT_TYPE_OUT )
        {
            // Outside loop mode the target is clamped into range. In loop mode any value is passed
            // to the tween.
            if ( !ScrollLoop )
            {
                iPosition = Mathf.Clamp( iPosition, 0, mMaxScrollPosition );
            }

            if ( iTime <= 0.0f )
            {
                SetPosition( iPosition );
            }

            // 移動処理スタート
            _PlayAnimationScroll( iPosition, iTime, iTouchCancelFlg, 2, iEasingTypeKind, iEasingInOutTypeKind );
        }

        /// <summary>
        /// プログラム移動中かどうか
        /// </summary>
        public bool IsMoveAnimation()
        {
            // Checks the magnitude because the sign only says whether touch may cancel the move.
            // Adhesion snaps use magnitude 1, so they return false here.
            return Mathf.Abs( mStatus ) == 2;
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        public void CancelAnimation()
        {
            // Only positive (touch-cancellable) states are cancelled. A negative status keeps its
            // tween, but the touch filter is still hidden below.
            if ( mStatus > 0 )
            {
                mStatus = 0;
                mItemGroup.DeleteAllAnim();
                StopScroll();
            }
            mCheckTouchFilter.Active = false;
        }

        //=========================================================================

        /// <summary>
        /// 内部アイテム再作成
        /// </summary>
        public void ResetItems()
        {
            // The order matters: sizes are worked out first, old children removed, new ones
            // created, and then the default line size is read from the new Item0_0.
            _InitializeCreateItems();
            _DeleteItems();
            _CreateItems();
            _MemoryDefaultSize();

            // cleanup
            if ( mCreateItemImpl.mEmptyObject != null )
            {
                _DeleteObject( mCreateItemImpl.mEmptyObject );
            }
            // The creation data is needed only during ResetItems, so both the template object and
            // mCreateItemImpl are released here.
            mCreateItemImpl = null;
        }

        /// <summary>
        /// アイテム作成情報の初期化
        /// </summary>
        public void _InitializeCreateItems()
        {
            mCreateItemImpl = new CreateItemImpl();
            mCreateItemImpl.mItemPrefab = new DLGUI( ScrollItemPrefab );
            mCreateItemImpl.mDLScroll = this.GetGUI();
            mCreateItemImpl.mItemGroup = new DLGUI( mCreateItemImpl.mDLScroll.GameObject, "ScrollGroup/ItemGroup" );
            // A new empty object with a top-left pivot is the template cloned once for every
            // group.
            mCreateItemImpl.mEmptyObject = new GameObject();
            var emptyRectTransform = mCreateItemImpl.mEmptyObject.AddComponent< RectTransform >();
            emptyRectTransform.pivot = new Vector2( 0, 1 );
            DLGUI empty_obj_group = new DLGUI( mCreateItemImpl.mEmptyObject );

            mCreateItemImpl.mGroupBeginPos = Vector2.zero;
            var scroll_info = new CreateItemImpl.DirectionInfo();
            // scroll_info starts out holding the X axis. The branch below swaps the two infos for
            // vertical lists so mScrollDirectionInfo always means the scroll axis.
            scroll_info.mItemSize = mCreateItemImpl.mItemPrefab.GetSize().x;
            scroll_info.mDisplaySize = mCreateItemImpl.mDLScroll.GetSize().x;
            scroll_info.mPadding = Padding.x;
            
            var non_scroll_info = new CreateItemImpl.DirectionInfo();
            non_scroll_info.mItemSize = mCreateItemImpl.mItemPrefab.GetSize().y;
            non_scroll_info.mDisplaySize = mCreateItemImpl.mDLScroll.GetSize().y;
            non_scroll_info.mPadding = Padding.y;
            
            if ( ScrollDirection == ScrollDirectionKind.VerticalScroll )
            {
                mCreateItemImpl.mScrollDirectionInfo = non_scroll_info;
                mCreateItemImpl.mNonScrollDirectionInfo = scroll_info;

                // For vertical lists the group template stretches across the full width and is one
                // item tall.
                emptyRectTransform.anchorMin = new Vector2( 0, 1 );
                emptyRectTransform.anchorMax = new Vector2( 1, 1 );
                emptyRectTransform.offsetMin = new Vector2( 0, emptyRectTransform.offsetMin.y );
                emptyRectTransform.offsetMax = new Vector2( 0, emptyRectTransform.offsetMax.y );
                empty_obj_group.SetHeight( mCreateItemImpl.mScrollDirectionInfo.mItemSize );

                // Groups step downward by padding plus item size, starting HeaderMargin below the
                // top, and items inside a group step to the right.
                mCreateItemImpl.mGroupPadding = new Vector2( 0, -( mCreateItemImpl.mScrollDirectionInfo.mPadding + mCreateItemImpl.mScrollDirectionInfo.mItemSize ) );
                mCreateItemImpl.mGroupBeginPos.y = -HeaderMargin;
                mCreateItemImpl.mItemPadding = new Vector2( mCreateItemImpl.mNonScrollDirectionInfo.mPadding + mCreateItemImpl.mNonScrollDirectionInfo.mItemSize, 0 );
            }
            else
            {
                mCreateItemImpl.mScrollDirectionInfo = scroll_info;
                mCreateItemImpl.mNonScrollDirectionInfo = non_scroll_info;

                // For horizontal lists the group template stretches across the full height and is
                // one item wide.
                emptyRectTransform.anchorMin = new Vector2( 0, 0 );
                emptyRectTransform.anchorMax = new Vector2( 0, 1 );
                emptyRectTransform.offsetMin = new Vector2( emptyRectTransform.offsetMin.x, 0 );
                emptyRectTransform.offsetMax = new Vector2( emptyRectTransform.offsetMax.x, 0 );
                empty_obj_group.SetWidth( mCreateItemImpl.mScrollDirectionInfo.mItemSize );

                // Groups step right by padding plus item size, starting HeaderMargin from the left
                // edge, and items inside a group step downward.
                mCreateItemImpl.mGroupPadding = new Vector2( mCreateItemImpl.mScrollDirectionInfo.mPadding + mCreateItemImpl.mScrollDirectionInfo.mItemSize, 0 );
                mCreateItemImpl.mGroupBeginPos.x = HeaderMargin;
                mCreateItemImpl.mItemPadding = new Vector2( 0, -( mCreateItemImpl.mNonScrollDirectionInfo.mPadding + mCreateItemImpl.mNonScrollDirectionInfo.mItemSize ) );
            }

            // _CalcNeedItemVal rounds up here. For example, a display of 500, items of 100 and
            // padding 10 give 5 groups, and the line below makes it 7.
            mCreateItemImpl.mScrollDirectionInfo.mItemVal = _CalcNeedItemVal( mCreateItemImpl.mScrollDirectionInfo.mDisplaySize, mCreateItemImpl.mScrollDirectionInfo.mItemSize, mCreateItemImpl.mScrollDirectionInfo.mPadding, true );
            mCreateItemImpl.mScrollDirectionInfo.mItemVal += 2;

            mCreateItemImpl.mNonScrollDirectionInfo.mItemVal = FixedDirectionItemVal;
            // A negative FixedDirectionItemVal is raised to 0, which creates groups with no items
            // in them.
            if ( mCreateItemImpl.mNonScrollDirectionInfo.mItemVal < 0 )
            {
                mCreateItemImpl.mNonScrollDirectionInfo.mItemVal = 0;
            }

            if ( FixedDirectionItemAuto )
            {
                // In auto mode the per-line count is as many items as fully fit, rounded down,
                // capped at FixedDirectionItemMax. It is written back to FixedDirectionItemVal,
                // which the line maths elsewhere divides by.
                mCreateItemImpl.mNonScrollDirectionInfo.mItemVal = _CalcNeedItemVal( mCreateItemImpl.mNonScrollDirectionInfo.mDisplaySize, mCreateItemImpl.mNonScrollDirectionInfo.mItemSize, mCreateItemImpl.mNonScrollDirectionInfo.mPadding, false );
                if ( mCreateItemImpl.mNonScrollDirectionInfo.mItemVal > FixedDirectionItemMax )
                {
                    mCreateItemImpl.mNonScrollDirectionInfo.mItemVal = FixedDirectionItemMax;
                }

                FixedDirectionItemVal = mCreateItemImpl.mNonScrollDirectionInfo.mItemVal;
            }

            // 端と項目の配置
            if ( FixedDirectionItemAuto && FixedDirectionRemainSpace != FixedDirectionRemainSpaceKind.DistributeNone )
            {
                float remain_space = mCreateItemImpl.mNonScrollDirectionInfo.mDisplaySize;
                remain_space -= ( mCreateItemImpl.mNonScrollDirectionInfo.mItemVal * mCreateItemImpl.mNonScrollDirectionInfo.mItemSize );
                // Leftover space is the display size minus all items and the gaps between them.
                // For example, 720 minus 3 × 200 minus 2 × 10 leaves 100.
                remain_space -= ( ( mCreateItemImpl.mNonScrollDirectionInfo.mItemVal - 1 ) * mCreateItemImpl.mNonScrollDirectionInfo.mPadding );

                // 端の間
                float direction_remain_space = 0.0f;

                // 項目の間
                float padding_remain_space = 0.0f;
                if ( FixedDirectionRemainSpace == FixedDirectionRemainSpaceKind.DistributeEdge || mCreateItemImpl.mNonScrollDirectionInfo.mItemVal == 1 )
                {
                    // With the 100 leftover, DistributeEdge puts 50 before the first item and 50
                    // after the last, and the item gaps stay unchanged.
                    direction_remain_space = remain_space / 2;
                    remain_space = 0.0f;
                }
                else
                if ( FixedDirectionRemainSpace == FixedDirectionRemainSpaceKind.DistributeAll )
                {
                    // DistributeAll splits the leftover into count + 1 equal parts. For 3 items
                    // that is 100 / 4 = 25 at each edge, and the remaining 50 becomes 25 extra per
                    // gap.
                    direction_remain_space = remain_space / ( mCreateItemImpl.mNonScrollDirectionInfo.mItemVal + 1 );
                    remain_space -= direction_remain_space * 2;
                }

                if ( remain_space != 0.0f )
                {
                    // For DistributePadding the whole leftover goes into the gaps, for example 100
                    // / 2 = 50 extra per gap. The single-item case never reaches here because it
                    // was handled as edge distribution.
                    padding_remain_space = remain_space / ( mCreateItemImpl.mNonScrollDirectionInfo.mItemVal - 1 );
                }

                // 方向的に設定
                if ( ScrollDirection == ScrollDirectionKind.VerticalScroll )
                {
                    mCreateItemImpl.mItemBeginPos.x = direction_remain_space;
                    mCreateItemImpl.mItemPadding.x += padding_remain_space;
                }
                else
                {
                    // In horizontal lists items stack downward, so the edge offset and extra gap
                    // are applied with negative Y.
                    mCreateItemImpl.mItemBeginPos.y = -direction_remain_space;
                    mCreateItemImpl.mItemPadding.y -= padding_remain_space;
                }
            }

        }
        
        /// <summary>
        /// 既存アイテムの削除
        /// </summary>
        private void _DeleteItems()
        {
            GameObject items = Extensions.FindObject( this.gameObject, "ScrollGroup/ItemGroup" );
            // Everything currently under ScrollGroup/ItemGroup is removed before the new groups
            // are built.
            List <GameObject > delete_objs = items.GetChildren( false, true );
            foreach ( GameObject delete_obj in delete_objs )
            {
                _DeleteObject( delete_obj );
            }
        }

        /// <summary>
        /// アイテムの作成
        /// </summary>
        private void _CreateItems()
        {
            // 親アンカーと画像アンカーとピボットを左上に
            mCreateItemImpl.mItemGroup.RectTransform.pivot = new Vector2( 0, 1 );
            // The ItemGroup and its parent are pivoted top-left, matching the group template, so
            // positions count from the top-left corner.
            mCreateItemImpl.mItemGroup.GetParent().RectTransform.pivot = new Vector2( 0, 1 );
            mCreateItemImpl.mItemGroup.SetPosition( Vector2.zero );
            // The content starts at the scroll view's size and position. _RefreshScrollGroupSize
            // later sets its length along the scroll axis.
            mCreateItemImpl.mItemGroup.SetSize( mCreateItemImpl.mDLScroll.GetSize() );

            if ( ScrollDirection == ScrollDirectionKind.VerticalScroll )
            {
                mCreateItemImpl.mItemGroup.SetPositionX( 0 );
            }
            else
            {
                mCreateItemImpl.mItemGroup.SetPositionY( 0 );
            }

            Transform trans = mCreateItemImpl.mItemGroup.GameObject.transform;
            
            Vector2 group_begin_pos = mCreateItemImpl.mGroupBeginPos;
            foreach ( int j in Enumerable.Range( 0, mCreateItemImpl.mScrollDirectionInfo.mItemVal ) )
            {
                Vector2 item_begin_pos = mCreateItemImpl.mItemBeginPos;

                // Each group is a clone of the empty template and is named Group{j};
                // _MemoryDefaultSize looks up Group0/Item0_0 by that naming.
                GameObject new_group = ( GameObject )Instantiate( mCreateItemImpl.mEmptyObject, Vector3.zero, Quaternion.identity );
                new_group.name = string.Format( "Group{0}", j );

                new_group.transform.SetParent( trans, false );
                DLGUI group = new DLGUI( new_group );
                group.SetPosition( group_begin_pos );

                foreach ( int i in Enumerable.Range( 0, mCreateItemImpl.mNonScrollDirectionInfo.mItemVal ) )
                {
                    GameObject new_item = ( GameObject )Instantiate( ScrollItemPrefab, Vector3.zero, Quaternion.identity );
                    new_item.name = string.Format( "Item{0}_{1}", j, i );
                    new_item.transform.transform.SetParent( new_group.transform, false );
                    DLGUI add_item = new DLGUI( new_item );
                    // Each item is placed at the running offset inside its group, which starts
                    // from mItemBeginPos and advances by mItemPadding.
                    add_item.SetPosition( item_begin_pos );

                    item_begin_pos += mCreateItemImpl.mItemPadding;
                }

                group_begin_pos += mCreateItemImpl.mGroupPadding;
            }
        }

        /// <summary>
        /// 必要なアイテム数を計算する
        /// </summary>
        private int _CalcNeedItemVal( float iDisplaySize, float iItemSize, float iPadding, bool iRemainPlusFlg )
        {
            // All sizes are truncated to integers. One padding is added to the display size
            // because n items need only n - 1 gaps: (500 + 10) / (100 + 10) = 4 whole items.
            int display_size = (int)iDisplaySize;
            display_size += (int)iPadding;

            int item_padding_size = (int)( iItemSize + iPadding );
            int item_val = display_size / item_padding_size;

            // With rounding up, the remainder 510 % 110 = 70 adds a fifth item that is only partly
            // visible.
            if ( iRemainPlusFlg && ( display_size % item_padding_size ) != 0 )
            {
                item_val += 1;
            }
            return item_val;
        }

        /// <summary>
        /// 初期化時のアイテムサイズを記憶
        /// </summary>
        private void _MemoryDefaultSize()
        {
            DLGUI item = this.GetGUI( "ScrollGroup/ItemGroup/Group0/Item0_0" );
            // The size of the first created item along the scroll axis becomes the line length
            // that SetDisplayItemVal uses.
            mDefaultSize = ScrollDirection == ScrollDirectionKind.VerticalScroll ? item.GetSize().y : item.GetSize().x;
        }

        /// <summary>
        /// オブジェクトの再生状況ごとに削除方法を切り替える
        /// </summary>
        private void _DeleteObject( GameObject iGameObject )
        {
            if ( Application.isPlaying )
            {
                // Destroy is used in play mode, and DestroyImmediate outside play mode, where
                // Unity does not allow Destroy.
                Destroy( iGameObject );
            }
            else
            {
                DestroyImmediate( iGameObject );
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override IEnumerator _InitializeCoroutine()
        {
            // Items are rebuilt and the coroutine yields one frame before looking up components;
            // in play mode the old items destroyed by ResetItems only go away at the end of the
            // frame.
            ResetItems();
            yield return 0;

            mCheckTouchFilter = this.GetGUI( "TouchFilter" );
            mCheckTouchFilter.Active = false;

            mScrollGroup = new DLGUI( this.gameObject, "ScrollGroup" );
            mItemGroup = mScrollGroup.GetGUI( "ItemGroup" );
            mScroll = mScrollGroup.GameObject.GetComponent< ScrollRect >();
            mScroll.vertical = ( ScrollDirection == ScrollDirectionKind.VerticalScroll );
            mScroll.horizontal = !mScroll.vertical;
            // Loop mode lets the ScrollRect move past both ends and drops the scrollbar, since the
            // list has no fixed range there.
            if ( ScrollLoop )
            {
                mScroll.movementType = ScrollRect.MovementType.Unrestricted;
                ScrollBar = null;
            }
            else
            if ( ScrollBar != null )
            {
                if ( mScroll.vertical )
                {
                    mScroll.verticalScrollbar = ScrollBar;
                }
                else
                {
                    mScroll.horizontalScrollbar = ScrollBar;
                }
                mScrollBarGroup = new DLGUI( ScrollBar.gameObject );
            }

            mDisplayManager = new DLScrollItemDisplayManager();
            // From here on, position updates reach the group manager only through these two
            // callbacks.
            mDisplayManager.Initialize( new DLScrollItemDisplayManager.DisplayInItemCallback( _DisplayInItem ), new DLScrollItemDisplayManager.DisplayOutItemCallback( _DisplayOutItem ) );
            if ( mScroll.vertical )
            {
                mDisplayManager.SetLoopPadding( Padding.y );
            }
            else
            {
                mDisplayManager.SetLoopPadding( Padding.x );
            }
            mItemGroupManager = new DLScrollItemGroupManager();
            mItemGroupManager.Initialize( mItemGroup.GameObject );

            // Builds the lines for the configured item count at position 0. If an adhesion line is
            // not already at the start, the list jumps to the nearest one, and that position is
            // stored so _CheckAdhesion does not snap to it again.
            SetDisplayItemVal( ScrollItemVal );
            float position = GetNearAdhesionPosition();
            if ( position > 0.0f )
            {
                SetPosition( position );
                mMemoryPosition = position;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
            if ( IsInitialized() )
            {
                // While idle, adhesion is checked every frame. While a tween runs, only its end or
                // a cancelling touch is watched.
                if ( mStatus == 0 )
                {
                    _CheckAdhesion();
                }
                else
                {
                    _CheckEndAnimation();
                }
            }
        }

        /// <summary>
        /// スクロールの位置情報の変更
        /// </summary>
        public void ChangeScrollPosition()
        {
            if ( mScroll == null )
            {
                return;
            }
            float position = 0;
            if ( mScroll.vertical )
            {
                // This reads back the content position using the same sign rules as SetPosition,
                // including any movement the ScrollRect made itself.
                position = mItemGroup.GetPositionY();
            }
            else
            {
                position = -mItemGroup.GetPositionX();
            }
            _ChangeScrollPosition( position );
        }
        
        /// <summary>
        /// 表示項目が呼び出された時のコールバック関数
        /// </summary>
        private void _DisplayInItem( int iDisplayID, int iItemIndex, int iPageIndex, float iPosition, float iSize )
        {
            // Borrows a group for this display ID. When mItemList is null, no group was handed out
            // and nothing is drawn for the line.
            DLScrollItemGroupManager.ItemGroupInfo data = mItemGroupManager.Lock( iDisplayID, iItemIndex );
            if ( data.mItemList != null )
            {
                if ( mScroll.vertical )
                {
                    // Vertical groups sit at minus the line's begin, because Y grows upward while
                    // the list grows downward.
                    data.mGroup.SetPositionY( -iPosition );
                    // The group and its items are resized only when the line length differs from
                    // their current size, for example when SetDisplayItem gave lines of different
                    // lengths.
                    if ( data.mGroup.GetSize().y != iSize )
                    {
                        data.mGroup.SetHeight( iSize );
                        data.mItemList.ForEach( ( GameObject iItem ) =>
                        {
                            new DLGUI( iItem ).SetHeight( iSize );
                        } );
                    }
                }
                else
                {
                    data.mGroup.SetPositionX( iPosition );
                    if ( data.mGroup.GetSize().x != iSize )
                    {
                        data.mGroup.SetWidth( iSize );
                        data.mItemList.ForEach( ( GameObject iItem ) =>
                        {
                            new DLGUI( iItem ).SetWidth( iSize );
                        } );
                    }
                }

                int base_index = iItemIndex * FixedDirectionItemVal;
                foreach ( GameObject item in data.mItemList )
                {
                    DLGUI gui = new DLGUI( item );

                    bool item_flg = base_index < ScrollItemVal;
                    gui.Active = item_flg;

                    if ( item_flg )
                    {
                        // RefreshItem receives the item number, page index, the item object and
                        // this scroll.
                        RefreshItem.Invoke( base_index, iPageIndex, item, this );
                    }

                    base_index++;
                } 
            }
        }

        /// <summary>
        /// 表示項目が可視外になった時のコールバック関数
        /// </summary>
        private void _DisplayOutItem( int iDisplayID )
        {
            // Returns the group to the group manager so another line can use it.
            mItemGroupManager.UnLock( iDisplayID );
        }

        /// <summary>
        /// スクロールグループの表示領域(サイズ)の更新
        /// </summary>
        private void _RefreshScrollGroupSize()
        {
            DLScrollItemVirtualManager virtual_group = mDisplayManager.GetScrollItemVirtualManager();
            virtual_group.Refresh();

            // Content length is both margins plus the total virtual line extent. For example, 20 +
            // 20 + 1000 with a 500 view gives a max position of 540.
            float item_group_length = HeaderMargin + FooterMargin + virtual_group.GetItemFieldSize();
            float display_length = 0.0f;
            DLGUI item_group = mScrollGroup.GetGUI( "ItemGroup" );

            if ( mScroll.vertical )
            {                
                item_group.SetHeight( item_group_length );
                display_length = mScrollGroup.GetSize().y;
                mDisplayManager.SetDisplayFieldSize( mScrollGroup.GetSize().y );
            }
            else
            {
                item_group.SetWidth( item_group_length );
                display_length = mScrollGroup.GetSize().x;
                mDisplayManager.SetDisplayFieldSize( mScrollGroup.GetSize().x );
            }
            // Both managers are reset after the field size changes, so the groups shown before are
            // placed again on the next position update.
            mDisplayManager.Reset();
            mItemGroupManager.Reset();
            
            mMaxScrollPosition = item_group_length - display_length;
            if ( mMaxScrollPosition < 0.0f )
            {
                // Content shorter than the view gives a range of 0. _CheckAdhesion then does
                // nothing, and ResetScroll hides the scrollbar handle.
                mMaxScrollPosition = 0.0f;
            }

        }
        
        /// <summary>
        /// スクロールの位置情報の変更
        /// </summary>
        private void _ChangeScrollPosition( float iPosition )
        {
            if ( mDisplayManager != null )
            {
                // The display manager works out which lines are now visible and calls the In and
                // Out callbacks.
                mDisplayManager.Update( iPosition, ScrollLoop );
            }

            mCurrentPosition = iPosition;
        }

        // アドヒージョン確認
        private void _CheckAdhesion()
        {
            // スクロールバー使用中などの判定
            if ( AdhesionLineList.Count == 0 ||
                 mMaxScrollPosition <= 0 ||
                 ( Input.GetMouseButton( 0 ) && IsCollideScrollArea(Input.mousePosition) ) )
            {
                // No snapping is done without adhesion lines, without a scroll range, or while the
                // left mouse button is held over the list or its scrollbar.
                return;
            }

            // アドヒージョン処理開始フラグ確認
            if ( !mCheckAdhesionFlg )
            {
                // 前位置と異なるか
                if ( mMemoryPosition == mCurrentPosition )
                {
                    // The check starts only once the list has moved since the last snap finished.
                    // After that the flag keeps it armed until a snap is set up.
                    return;
                }

                mCheckAdhesionFlg = true;
            }

            // 移動中は何もしない
            float speed = mScroll.vertical ? mScroll.velocity.y : mScroll.velocity.x;
            // The snap waits until the ScrollRect speed on the scroll axis drops to 60 or less.
            if ( Mathf.Abs( speed ) > 60.0f )
            {
                return;
            }

            _SettingAdhesion( speed );
        }

        // アニメーション終了確認
        private void _CheckEndAnimation()
        {
            if ( mItemGroup.IsAnim() )
            {
                // A new press on the list cancels only cancellable tweens; while the touch filter
                // is shown the press is ignored.
                if ( mCheckTouchFilter.Active == false &&
                    Input.GetMouseButtonDown( 0 ) && IsCollideScrollArea(Input.mousePosition) )
                {
                    CancelAnimation();
                }
            }
            else
            {
                // Magnitude 1 marks an adhesion snap, so its stored line and page are reported and
                // the line index cleared. Program moves report FinishAnimation with false.
                if ( Mathf.Abs( mStatus ) == 1 )
                {
                    FinishAdhesion.Invoke( mAdhesionIndex, mAdhesionPageIndex, this );
                    mAdhesionIndex = -1;
                }
                else
                {
                    FinishAnimation.Invoke( false, this );
                }

                mCheckTouchFilter.Active = false;
                mStatus = 0;
                // Storing the end position stops _CheckAdhesion from treating the finished tween
                // as new movement.
                mMemoryPosition = mCurrentPosition;
            }
        }

        // アドヒージョンの設定
        private void _SettingAdhesion( float iCurrentMoveSpeed )
        {
            float length = 0;
            int item_index = 0;
            int page_index = 0;
            _GetNearAdhesionLength( out length, out item_index, out page_index );
            // An index of -1 means no adhesion line gave a match, so nothing is started and no
            // event fires.
            if ( item_index == -1 )
            {
                return;
            }

            bool flg = false;
            // 移動判定
            if ( Mathf.Abs( length ) > 0.5f )
            {
                float adhesion_position = mCurrentPosition + length;
                if ( !ScrollLoop )
                {
                    // Outside loop mode the snap target is clamped. If the clamp leaves it at the
                    // current position, no tween starts and FinishAdhesion fires at once.
                    if ( adhesion_position < 0.0f )
                    {
                        adhesion_position = 0.0f;
                    }
                    else if ( adhesion_position > mMaxScrollPosition )
                    {
                        adhesion_position = mMaxScrollPosition;
                    }
                }

                if ( adhesion_position != mCurrentPosition )
                {
                    bool diff_speed_flg = length > 0;
                    if ( ScrollDirection == ScrollDirectionKind.HorizontalScroll )
                    {
                        // Horizontal velocity is negated because content X is minus the position,
                        // so both directions compare signs in position units.
                        iCurrentMoveSpeed = -iCurrentMoveSpeed;
                    }
                    bool move_speed_flg = iCurrentMoveSpeed > 0;

                    // 進行方向で判定
                    if ( iCurrentMoveSpeed != 0 && diff_speed_flg == move_speed_flg )
                    {
                        // If the list is still drifting toward the line, the snap keeps that speed
                        // on a linear curve, capped at 0.5 seconds. Otherwise it takes 0.5 seconds
                        // on a sine curve.
                        PlayAnimationScrollFromSpeed( adhesion_position, Mathf.Abs( iCurrentMoveSpeed ), 0.5f, true, DLEasing.Type.EASING_TYPE_LINEAR, DLEasing.InOutType.EASING_INOUT_TYPE_IN );
                    }
                    else
                    {
                        PlayAnimationScrollFromTime( adhesion_position, 0.5f, true, DLEasing.Type.EASING_TYPE_SINE, DLEasing.InOutType.EASING_INOUT_TYPE_IN );
                    }
                    
                    if ( mStatus != 0 )
                    {
                        flg = true;
                        // Reduces the status from ±2 to ±1, keeping its sign, so the end of the
                        // tween is reported as an adhesion and not as a program move.
                        mStatus = mStatus / Mathf.Abs( mStatus );
                    }
                }
            }

            // 移動できないならインジケーターオフ
            if ( flg )
            {
                mAdhesionIndex = item_index;
                mAdhesionPageIndex = page_index;
            }
            else
            {
                FinishAdhesion.Invoke( item_index, page_index, this );
                mAdhesionIndex = -1;
                mAdhesionPageIndex = -1;
            }
            // Disarms the check until the position moves away from mMemoryPosition again.
            mCheckAdhesionFlg = false;
        }

        // アクティブエリアの判定
        private bool IsCollideScrollArea(Vector2 iPosition)
        {
            // True when the point is inside the scroll view or, when a scrollbar is in use, inside
            // the scrollbar.
            return mScrollGroup.IsCollide(iPosition, null)
            || (mScrollBarGroup != null && mScrollBarGroup.IsCollide(iPosition, null));
        }

        /// <summary>
        /// Asks the display manager, for each adhesion line, which item is nearest to it and how
        /// far the list must move, and keeps the line with the smallest absolute distance. The
        /// length starts at float.MaxValue, so the first line is always taken unless its distance
        /// is at least as large.
        /// </summary>
        private void _GetNearAdhesionLength( out float oLength, out int oLineIndex, out int oPageIndex )
        {
            oLineIndex = -1;
            oPageIndex = -1;
            oLength = float.MaxValue;

            foreach ( int i in Enumerable.Range( 0, AdhesionLineList.Count ) )
            {
                AdhesionLine add = AdhesionLineList[ i ];
                int index = 0;
                float length = 0;
                // oPageIndex is written by every call, so after the loop it holds the value from
                // the last line checked.
                mDisplayManager.GetNearItemIndex( out index, out oPageIndex, out length, add.ItemPivot, add.Position, mCurrentPosition, ScrollLoop );

                // 短い方を設定
                if ( Mathf.Abs( oLength ) > Mathf.Abs( length ) )
                {
                    oLineIndex = index;
                    oLength = length;
                }
            }
        }

        // 移動側の移動開始
        private void _PlayAnimationScroll( float iPosition, float iTime, bool iTouchCancelFlg, int iChangeStatus, DLEasing.Type iEasingTypeKind, DLEasing.InOutType iEasingInOutTypeKind )
        {
            // A new tween is ignored while another is running. Callers that need to replace one
            // call CancelAnimation first, which only stops positive states.
            if ( mStatus != 0 )
            {
                return;
            }

            var arg = new DLGUI.AnimationInfoArg( iTime, 0 );
            arg.Type = iEasingTypeKind;
            arg.InOutType = iEasingInOutTypeKind;

            if ( mScroll.vertical )
            {
                // The content is tweened to the target using the same sign rules as SetPosition.
                mItemGroup.AnimMoveY( iPosition, arg );
            }
            else
            {
                mItemGroup.AnimMoveX( -iPosition, arg );
            }

            // ScrollRect inertia is stopped so it does not fight the tween.
            StopScroll();
            if ( iTouchCancelFlg )
            {
                mStatus = iChangeStatus;
            }
            else
            {
                // A move that must not be cancelled by touch shows the touch filter and is stored
                // with a negative status.
                mCheckTouchFilter.Active = true;
                mStatus = -iChangeStatus;
            }
        }
    }
}
