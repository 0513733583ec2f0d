/*
 * Decides which items of a one-dimensional scroll list fall inside a viewport and reports changes
 * through two callbacks. In loop mode the list repeats endlessly. Initialize creates the owned
 * DLScrollItemVirtualManager, which holds the item extents. Update stores the position and loop
 * flag and runs CheckDisplay, which splits the viewport into page-local ranges, first reports and
 * drops entries that left those ranges, then reports and records entries that entered.
 * mDisplayInfoList and mNextDisplayID carry that state between updates, and Initialize must run
 * before Update, CheckDisplay or the position queries, which all read the virtual manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX {
	//------------------------.
	/// <summary>
	/// スクロールアイテムディスプレイ管理クラス
	/// </summary>
	public class DLScrollItemDisplayManager {
		/// -----------------------------------------------------------
		/// <summary>
		/// ディスプレイインアイテムに実行するコールバックデリゲート
		/// </summary>
		/// <param name="iDisplayID">表示ID</param>
		/// <param name="iItemIndex">アイテム番号</param>
		public delegate void DisplayInItemCallback(int iDisplayID, int iItemIndex, int iPageIndex, float iPosition, float iSize);
		/// -----------------------------------------------------------
		/// <summary>
		/// ディスプレイアウトアイテムに実行するコールバックデリゲート
		/// </summary>
		/// <param name="iDisplayID">表示ID</param>
		public delegate void DisplayOutItemCallback(int iDisplayID);

		/// -----------------------------------------------------------
		/// <summary>
		/// 表示情報構造体クラス
		/// </summary>
		private struct DisplayInfo {
			/// <summary>
			/// Display ID handed to the callbacks; it is unique per entry until Reset restarts the
			/// numbering at 0.
			/// </summary>
			public int mDisplayID;
			/// <summary>
			/// Loop page the entry belongs to, 0 outside loop mode; the same item can be shown once
			/// per page.
			/// </summary>
			public int mPageIndex;
			/// <summary>
			/// Index into the virtual manager's item list.
			/// </summary>
			public int mVirtualItemIndex;
		}
		/// <summary>
		/// ページ情報構造体クラス
		/// </summary>
		private struct PageInfo {
			/// <summary>
			/// Page 0 covers positions from 0 up to one loop length (item field size plus loop
			/// padding), page 1 the next loop length, page -1 the one before.
			/// </summary>
			public int mPageIndex;
			/// <summary>
			/// Page-local range, i.e. position minus page index times loop length, passed as is to
			/// GetItemIndexList.
			/// </summary>
			public float mBeginPos;
			public float mEndPos;
		}

		//-----------.
		// メンバ変数.
		//-----------.
		private DLScrollItemVirtualManager mVirtualManager;
		private DisplayInItemCallback mDisplayInItemCallback;
		private DisplayOutItemCallback mDisplayOutItemCallback;

		/// <summary>
		/// One entry per (page, item) pair currently shown; entries are added in
		/// _UpdateInDisplayList and removed in _UpdateOutDisplayList or _AllDisplayOut.
		/// </summary>
		private List<DisplayInfo> mDisplayInfoList = new List<DisplayInfo>();
		private float mCurrentPosition;
		private bool mLoopFlg;
		/// <summary>
		/// Viewport length along the scroll axis, in the same units as item positions.
		/// </summary>
		private float mDisplayFieldSize;
		/// <summary>
		/// Gap after the last item before the list repeats in loop mode; one loop length is
		/// GetItemFieldSize() plus this value.
		/// </summary>
		private float mLoopPadding;
		/// <summary>
		/// Next display ID to hand out; it only grows until Reset.
		/// </summary>
		private int mNextDisplayID;

		//-------.
		// メソッド.
		//-------.
		/// -----------------------------------------------------------
		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="iDisplayInCallback">ディスプレイインアイテム時に呼ばれるコールバック</param>
		/// <param name="iDisplayOutCallback">ディスプレイアウトアイテム時に呼ばれるコールバック</param>
		public void Initialize(DisplayInItemCallback iDisplayInCallback, DisplayOutItemCallback iDisplayOutCallback) {
			mVirtualManager = new DLScrollItemVirtualManager();
			mDisplayInItemCallback = iDisplayInCallback;
			mDisplayOutItemCallback = iDisplayOutCallback;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 更新処理
		/// </summary>
		/// <param name="iPosition">現在位置</param>
		/// <param name="iLoopFlg">ループフラグ</param>
		public void Update(float iPosition ,bool iLoopFlg) {
			mCurrentPosition = iPosition;
			mLoopFlg = iLoopFlg;
			// The display-out and display-in callbacks are invoked synchronously inside this call.
			CheckDisplay();
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// スクロールアイテム仮想管理クラスの取得処理
		/// </summary>
		/// <returns>スクロールアイテム仮想管理クラス</returns>
		public DLScrollItemVirtualManager GetScrollItemVirtualManager() {
			return mVirtualManager;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 表示チェック処理
		/// </summary>
		public void CheckDisplay() {
			// 最大値の取得
			float lItemFieldSize = mVirtualManager.GetItemFieldSize();

			// アイテムなしなら終了
			if (lItemFieldSize == 0.0f) {
				// With no item extent every current entry is reported out; the extent is only set
				// by the virtual manager's Refresh, so items added without a Refresh also end up
				// here.
				_AllDisplayOut();
				return;
			}

			// 表示領域の算出
			var lPos = mCurrentPosition;
			// The viewport covers position to position plus mDisplayFieldSize.
			var lEndPos = mCurrentPosition + mDisplayFieldSize;

			// ページ情報リストの作成
			var lPageInfoList = new List<PageInfo>();
			// ループ有効
			if (mLoopFlg) {
				// Loop mode can split the viewport over several pages, e.g. loop length 100, field
				// 50 and position 80 give page 0 at 80..130 and page 1 at 0..30.
				lPageInfoList = _GetPageList(lPos, lEndPos);
			} else {
				// 値調整
				if (lPos < 0.0f) lPos = 0.0f;
				// Without loop the range is clamped to the item extent as a single page 0; a
				// viewport wholly outside it ends up with begin greater than end, which
				// GetItemIndexList answers with an empty list.
				if (lEndPos > lItemFieldSize) lEndPos = lItemFieldSize;
				// ページ情報追加
				lPageInfoList.Add(new PageInfo() {
					mPageIndex = 0,
					mBeginPos = lPos,
					mEndPos = lEndPos,
				});
			}

			// Out runs first so the duplicate check in the in-step only sees entries still
			// visible, and so leaving items are reported before entering ones in the same update.
			_UpdateOutDisplayList(lPageInfoList);
			_UpdateInDisplayList(lPageInfoList);
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 表示中の最小アイテム番号取得処理
		/// </summary>
		/// <returns>アイテム番号</returns>
		public int GetMinDisplayID() {
			// Returns the smallest virtual item index among the shown entries, not a display ID;
			// -1 means nothing is shown, since item indices are never negative.
			var lMinID = -1;
			foreach (var lDisplayInfo in mDisplayInfoList) {
				if (lMinID == -1 || lMinID > lDisplayInfo.mVirtualItemIndex) {
					lMinID = lDisplayInfo.mVirtualItemIndex;
				}
			}
			return lMinID;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 初期状態にリセットする処理
		/// </summary>
		public void Reset() {
			// Clears the entries without invoking the display-out callback and leaves the virtual
			// manager's items untouched.
			mNextDisplayID = 0;
			// クリア処理
			mDisplayInfoList.Clear();
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 表示領域サイズのセット処理
		/// </summary>
		/// <param name="iDisplayFieldSize">表示領域のアイテム幅 or 高さ</param>
		public void SetDisplayFieldSize(float iDisplayFieldSize) {
			mDisplayFieldSize = iDisplayFieldSize;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// ループ中のパディング値セット処理
		/// </summary>
		/// <param name="iLoopPadding">パディング値</param>
		public void SetLoopPadding(float iLoopPadding) {
			mLoopPadding = iLoopPadding;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 適正位置の取得処理
		/// </summary>
		/// <param name="iLineIndex">ライン番号</param>
		/// <param name="iItemPivot">アイテムピボット</param>
		/// <param name="iFieldPivot">フィールドピボット</param>
		/// <param name="iCurrentPosition">現在位置</param>
		/// <param name="iLoopFlg">ループフラグ</param>
		/// <returns>適正位置</returns>
		public float GetFittingPosition(int iLineIndex, float iItemPivot, float iFieldPivot, float iCurrentPosition, bool iLoopFlg) {
			// An index outside the item list returns 0 instead of a position.
			if (iLineIndex < 0 || iLineIndex >= mVirtualManager.GetItemVal()) {
				return 0.0f;
			}

			float lFittingPos = 0.0f;
			// ループ処理です。
			if (iLoopFlg) {
				// Positions are measured at the viewport's start, so the point that should meet
				// the item is offset by the field pivot, e.g. 0.5 for the viewport centre.
				var lPos = iCurrentPosition + mDisplayFieldSize * iFieldPivot;

				// 現在のページの取得
				var lPageIndex = 0;
				var lPageLocalPos = 0.0f;
				// Reduces that point to its page-local offset so it can be compared with the
				// unshifted item positions.
				_GetPage(ref lPageIndex, ref lPageLocalPos, lPos);

				// 現在のページの位置取得
				var lCurrentItem = mVirtualManager.GetItem(iLineIndex);
				var lCurrentPos = lCurrentItem.mBegin + ((lCurrentItem.mEnd - lCurrentItem.mBegin) * iItemPivot);
				// 取得位置の差分算出
				var lDiff = lCurrentPos - lPageLocalPos;
				// The item also appears one loop length away on the neighbouring page; the shift
				// goes against the sign of lDiff, so the two candidates lie on opposite sides of
				// the point.
				var lReverseDiff = 0.0f;
				// 逆回転の算出
				if (lDiff > 0.0f) {
					lPageLocalPos += mVirtualManager.GetItemFieldSize() + mLoopPadding;
					lReverseDiff = lCurrentPos - lPageLocalPos;
				} else {
					lPageLocalPos -= mVirtualManager.GetItemFieldSize() + mLoopPadding;
					lReverseDiff = lCurrentPos - lPageLocalPos;
				}

				// 近いほうへ移動
				if (Mathf.Abs(lDiff) < Mathf.Abs(lReverseDiff)) {
					// The shorter move wins. With loop length 100, local point 10 and item pivot
					// at 80, lDiff is 70 and lReverseDiff is 80 - 110 = -30, so the result is
					// iCurrentPosition - 30; a tie picks lReverseDiff.
					lFittingPos = iCurrentPosition + lDiff;
				} else {
					lFittingPos = iCurrentPosition + lReverseDiff;
				}
			}
			// ループ無処理
			else {
				var lItem = mVirtualManager.GetItem(iLineIndex);
				// Lines the item pivot up with the field pivot, e.g. item 100..140, both pivots
				// 0.5 and field 200 give 120 - 100 = 20; the result is not clamped.
				lFittingPos = lItem.mBegin + ((lItem.mEnd - lItem.mBegin) * iItemPivot) - (mDisplayFieldSize * iFieldPivot);
			}

			return lFittingPos;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 現在位置に近いアイテムの取得処理
		/// </summary>
		/// <param name="oItemIndex">取得したアイテム番号</param>
		/// <param name="oPageIndex">現在のページ番号</param>
		/// <param name="oLength">取得したアイテムの現在位置からの距離</param>
		/// <param name="iItemPivot">アイテムピボット</param>
		/// <param name="iFieldPivot">フィールドピボット</param>
		/// <param name="iCurrentPosition">現在位置</param>
		/// <param name="iLoopFlg">ループフラグ</param>
		public void GetNearItemIndex(out int oItemIndex, out int oPageIndex, out float oLength, float iItemPivot, float iFieldPivot, float iCurrentPosition, bool iLoopFlg) {
			// 表示領域の算出
			var lPos = iCurrentPosition + mDisplayFieldSize * iFieldPivot;

			// oPageIndex is the page of the field pivot point; it stays 0 without loop and is not
			// changed when the neighbouring-page candidate wins.
			oPageIndex = 0;
			if (iLoopFlg) {
				// ローカル位置を取得して、現在位置の本来のページ番号を取得する
				var lPageLocalPos = 0.0f;
				_GetPage(ref oPageIndex, ref lPageLocalPos, lPos);
				// 現在位置からの距離を取得
				_GetNearItemIndex(out oItemIndex, out oLength, iItemPivot, lPageLocalPos);

				// 距離から位置をすすめて、そこからの近傍も試す
				if (oLength > 0.0f) {
					// Repeats the search with the point moved one loop length in the direction of
					// the first signed distance, so items across the page seam are considered;
					// with no items both searches give -1 and float.MaxValue.
					lPageLocalPos += mVirtualManager.GetItemFieldSize() + mLoopPadding;
				} else {
					lPageLocalPos -= mVirtualManager.GetItemFieldSize() + mLoopPadding;
				}

				// 近傍位置で対して計算
				int lIndex;
				float lLength;
				_GetNearItemIndex(out lIndex, out lLength, iItemPivot, lPageLocalPos);

				// 近いほうに設定
				if (Mathf.Abs(oLength) > Mathf.Abs(lLength)) {
					// The second result replaces the first only when strictly closer.
					oItemIndex = lIndex;
					oLength = lLength;
				}
			} else {
				// Without loop the absolute point is compared directly with item positions.
				_GetNearItemIndex(out oItemIndex, out oLength, iItemPivot, lPos);
			}
		}

		//--------.
		// 内部処理.
		//--------.
		/// -----------------------------------------------------------
		/// <summary>
		/// 表示全アウト処理
		/// </summary>
		private void _AllDisplayOut() {
			// 表示情報内のアイテムをアウトさせます。
			foreach (var lDisplayInfo in mDisplayInfoList) {
				// Every entry is reported out before the list is emptied.
				mDisplayOutItemCallback(lDisplayInfo.mDisplayID);
			}
			mDisplayInfoList.Clear();
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// ページリストの取得処理
		/// </summary>
		/// <param name="iPos">開始位置</param>
		/// <param name="iEndPos">終了位置</param>
		/// <returns>取得リスト</returns>
		private List<PageInfo> _GetPageList(float iPos, float iEndPos) {
			var lResult = new List<PageInfo>();

			var lBeginPageIndex = 0;
			var lBeginLocalPos = 0.0f;
			// Each end of the viewport is mapped to its own page and local offset.
			_GetPage(ref lBeginPageIndex, ref lBeginLocalPos, iPos);

			var lEndPageIndex = 0;
			var lEndLocalPos = 0.0f;
			_GetPage(ref lEndPageIndex, ref lEndLocalPos, iEndPos);

			// 同じページなら
			if (lBeginPageIndex == lEndPageIndex) {
				// Both ends on one page give a single range.
				lResult.Add(new PageInfo() {
					mPageIndex = lBeginPageIndex,
					mBeginPos = lBeginLocalPos,
					mEndPos = lEndLocalPos,
				});
			} else {
				// 最初
				lResult.Add(new PageInfo() {
					mPageIndex = lBeginPageIndex,
					mBeginPos = lBeginLocalPos,
					mEndPos = lBeginLocalPos + mDisplayFieldSize,
				});
				// 間
				foreach (var lPageIndex in Enumerable.Range(lBeginPageIndex + 1, lEndPageIndex - lBeginPageIndex - 1)) {
					// Pages strictly between the ends get 0..mDisplayFieldSize; adjacent begin and
					// end pages give Range a count of 0, so none are added. The first page's range
					// runs a full field length from its start and may pass the page end, where no
					// items are found.
					lResult.Add(new PageInfo() {
						mPageIndex = lPageIndex,
						mBeginPos = 0.0f,
						mEndPos = mDisplayFieldSize,
					});
				}
				// 最後
				lResult.Add(new PageInfo() {
					mPageIndex = lEndPageIndex,
					mBeginPos = 0.0f,
					mEndPos = lEndLocalPos,
				});
			}

			return lResult;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// ページ取得処理
		/// </summary>
		/// <param name="oPageIndex">取得ページ番号</param>
		/// <param name="oLocalPos">取得ローカル位置</param>
		/// <param name="iPos">求める位置</param>
		private void _GetPage(ref int oPageIndex, ref float oLocalPos, float iPos) {
			// Maps an absolute position to a page index and a page-local offset, with each page
			// one loop length long.
			var lItemSize = mVirtualManager.GetItemFieldSize();

			// 位置が本来のページにあれば
			if (iPos >= 0.0f && iPos < (lItemSize + mLoopPadding)) {
				// Positions inside the first loop length stay on page 0 unchanged.
				oPageIndex = 0;
				oLocalPos = iPos;
			} else {
				// From here on the maths keeps the exact loop length, matching item placement.
				// A loop length of 0 has no pages, so the position is returned as page 0.
				var lPos = iPos;
				var lLoopSize = lItemSize + mLoopPadding;
				if (lLoopSize == 0.0f) {
					oPageIndex = 0;
					oLocalPos = iPos;
					return;
				}

				// マイナス側
				if (iPos < 0.0f) {
					// Example with loop 100 and iPos -30: (int)(-0.3) is 0, so page -1 and local
					// -30 + 100 = 70; the cast truncates toward zero, hence the extra -1.
					oPageIndex = (int)(lPos / lLoopSize) - 1;
					oLocalPos = iPos - (oPageIndex * lLoopSize);
				}
				// プラス側
				else {
					// Example with loop 100 and iPos 250: 150 after subtracting, page 1, local 50,
					// then page 2 after the increment, since 2 * 100 + 50 = 250.
					lPos -= lLoopSize;
					oPageIndex = (int)(lPos / lLoopSize);
					oLocalPos = lPos - (oPageIndex * lLoopSize);
					++oPageIndex;
				}
			}
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// ディスプレイアウトリストの更新処理
		/// </summary>
		/// <param name="iPageList">現在の表示ページリスト</param>
		private void _UpdateOutDisplayList(List<PageInfo> iPageList) {
			// Iterates a copy from the back so RemoveAt on the live list keeps the remaining
			// indices valid.
			var lDisplayInfoList = new List<DisplayInfo>(mDisplayInfoList.ToArray());
			var lLoopVal = lDisplayInfoList.Count;

			foreach (var lLoopCount in Enumerable.Range(0, lLoopVal)) {
				var lIndex = lLoopVal - lLoopCount - 1;
				var lDisplayInfo = lDisplayInfoList[lIndex];

				// 表示中のページと一致すれば判定対象
				var lPageInfoList = iPageList.Where(iPage => iPage.mPageIndex == lDisplayInfo.mPageIndex).ToArray();
				// チェック処理
				if (lPageInfoList.Length == 1) {
					// An entry stays only if its page is still visible and its item still overlaps
					// that page's range; page indices in the list are distinct, so a visible page
					// matches exactly once.
					var lItemIndexList = mVirtualManager.GetItemIndexList(lPageInfoList[0].mBeginPos, lPageInfoList[0].mEndPos);
					if (lItemIndexList.IndexOf(lDisplayInfo.mVirtualItemIndex) != -1) {
						continue;
					}
				}

				// Out判定
				mDisplayOutItemCallback(lDisplayInfo.mDisplayID);
				// 削除
				mDisplayInfoList.RemoveAt(lIndex);
			}
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// ディスプレイインリストの更新処理
		/// </summary>
		/// <param name="iPageList">現在の表示ページリスト</param>
		private void _UpdateInDisplayList(List<PageInfo> iPageList) {
			// 表示すべきページ分ループ
			foreach (var lPageInfo in iPageList) {
				// 表示が必要なItemリストを取得
				var lVirtualItemIndexList = mVirtualManager.GetItemIndexList(lPageInfo.mBeginPos, lPageInfo.mEndPos);
				// ページ位置とItem位置を参照して表示処理
				foreach (var lVirtualItemIndex in lVirtualItemIndexList) {
					// すでに表示されてたら
					if (_IsInDisplayPage(lPageInfo.mPageIndex, lVirtualItemIndex)) {
						// Pairs already shown are skipped, so repeated updates at one position
						// invoke no callbacks; the same item on another page is a separate entry.
						continue;
					}
					// 表示情報の作成
					var lDisplayInfo = new DisplayInfo() {
						mDisplayID = mNextDisplayID,
						mPageIndex = lPageInfo.mPageIndex,
						mVirtualItemIndex = lVirtualItemIndex,
					};
					// The entry is recorded before the callback runs.
					mDisplayInfoList.Add(lDisplayInfo);
					// The callback gets the absolute position, item begin plus page times loop
					// length, e.g. begin 20 on page -1 with loop length 100 gives -80, and the
					// item's size, end minus begin.
					++mNextDisplayID;

					// 表示内容を取得
					var lVirtualItemInfo = mVirtualManager.GetItem(lVirtualItemIndex);
					// ページ分加味する
					var lPos = lVirtualItemInfo.mBegin + (lDisplayInfo.mPageIndex * (mVirtualManager.GetItemFieldSize() + mLoopPadding));
					// 表示処理
					mDisplayInItemCallback(lDisplayInfo.mDisplayID, lVirtualItemIndex, lPageInfo.mPageIndex, lPos, lVirtualItemInfo.mEnd - lVirtualItemInfo.mBegin);
				}
			}
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 指定のページ番号とアイテム番号ですでに表示しているかを判定する
		/// </summary>
		/// <param name="iPageIndex">ページ番号</param>
		/// <param name="iVirtualItemIndex">アイテム番号</param>
		/// <returns>判定結果, true = 表示中, false = 未表示中</returns>
		private bool _IsInDisplayPage(int iPageIndex, int iVirtualItemIndex) {
			// Linear scan over the shown entries, matching both page and item.
			var lInDisplayList = mDisplayInfoList.Where(iInfo => iInfo.mPageIndex == iPageIndex && iInfo.mVirtualItemIndex == iVirtualItemIndex).ToArray();
			return lInDisplayList.Length != 0;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテムの近傍位置取得処理
		/// </summary>
		/// <param name="oItemIndex">取得したアイテム番号</param>
		/// <param name="oLength">取得したアイテムの現在位置からの距離</param>
		/// <param name="iItemPivot">アイテムピボット</param>
		/// <param name="iPosition">取得指定位置</param>
		private void _GetNearItemIndex(out int oItemIndex, out float oLength, float iItemPivot, float iPosition) {
			// An empty item list leaves -1 and float.MaxValue.
			oItemIndex = -1;
			
			// Starting at float.MaxValue lets the first item win; later items replace it only when
			// strictly closer, so a tie keeps the lower index.
			oLength = float.MaxValue;
			var lInfoList = mVirtualManager.GetItemList();
			foreach(int lIndex in Enumerable.Range(0, lInfoList.Count)) {
				var lInfo = lInfoList[lIndex];
				var lFieldSize = lInfo.mEnd - lInfo.mBegin;
				var lPos = lInfo.mBegin + lFieldSize * iItemPivot;
				// The distance is signed, positive when the item pivot lies after the point, e.g.
				// item 60..90 with pivot 0.5 and point 70 gives 5.
				var lTargetLength = lPos - iPosition;
				if (Mathf.Abs(oLength) > Mathf.Abs(lTargetLength)) {
					oItemIndex = lIndex;
					oLength = lTargetLength;
				}
			}
		}
	}
}
