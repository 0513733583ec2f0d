/*
 * Keeps item extents along one scroll axis and answers range queries over them. AddItem lays items
 * end to end with a padding gap before every item but the first. Refresh then caches the total
 * extent, which the display manager uses as its item field size. AddItem, SetItemList and
 * DisplaceOffset do not update that cache, so Refresh must follow them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX {
	//------------------.
	/// <summary>
	/// スクロールアイテム仮想管理クラス
	/// </summary>
	public class DLScrollItemVirtualManager {
		/// <summary>
		/// 仮想アイテム情報構造体
		/// </summary>
		public struct VirtualItemInfo {
			public float mBegin;                                                // 開始位置
			public float mEnd;													// 終了位置
		}

		//-------------.
		// メンバー変数.
		//-------------.
		private List<VirtualItemInfo> mVirtualItemInfoList = new List<VirtualItemInfo>();		// 仮想アイテム情報リスト
		/// <summary>
		/// Distance from the first item's begin to the last item's end; set only by Refresh and
		/// ClearItem.
		/// </summary>
		private float mItemFieldSize;																	// アイテム領域

		//-------.
		// メソッド.
		//-------.
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテム追加処理
		/// </summary>
		/// <param name="iSize">アイテムサイズ</param>
		/// <param name="iPadding">アイテム間の余白</param>
		public void AddItem(float iSize, float iPadding) {
			// このサイズは必ず存在する
			if (iSize < 0.0f) {
				// Negative sizes and paddings are clamped to 0.
				iSize = 0.0f;
			}
			// パディングは存在しない場合がある
			if (iPadding < 0.0f) {
				iPadding = 0.0f;
			}

			// 構造体作成
			var lVirtualItemInfo = new VirtualItemInfo();
			// 開始位置を初期化
			lVirtualItemInfo.mBegin = 0.0f;

			// アイテム情報が存在したら
			var lVirtualItemCount = mVirtualItemInfoList.Count;
			if (lVirtualItemCount > 0) {
				// 同じように開始位置を取得
				lVirtualItemInfo.mBegin = mVirtualItemInfoList[lVirtualItemCount - 1].mEnd;
				lVirtualItemInfo.mBegin += iPadding;
			}
			// ここで同じように終了位置を取得
			lVirtualItemInfo.mEnd = lVirtualItemInfo.mBegin + iSize;		
            // リストに追加
			mVirtualItemInfoList.Add( lVirtualItemInfo );
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテム追加処理
		/// </summary>
		/// <param name="iSizeList">アイテムサイズリスト</param>
		/// <param name="iPadding">アイテム間の余白</param>
		public void AddItem(List<float> iSizeList, float iPadding) {
			// Every size uses the same padding.
			iSizeList.ForEach(iSize => AddItem(iSize, iPadding));
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテムリスト設定処理
		/// </summary>
		/// <param name="iItemInfoList">アイテム情報リスト</param>
		public void SetItemList(List<VirtualItemInfo> iItemInfoList) {
			// Stores the caller's list itself, so later changes through either reference are
			// shared.
			mVirtualItemInfoList = iItemInfoList;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// オフセット距離分移動処理
		/// </summary>
		/// <param name="iMoveOffset">移動する距離</param>
		public void DisplaceOffset(float iMoveOffset) {
			// Shifts every item by the same amount, so the extent, last end minus first begin,
			// stays the same.
			foreach (var lIndex in Enumerable.Range(0, mVirtualItemInfoList.Count)) {
				var lInfo = mVirtualItemInfoList[lIndex];
				lInfo.mBegin = lInfo.mBegin + iMoveOffset;
				lInfo.mEnd = lInfo.mEnd + iMoveOffset;
				mVirtualItemInfoList[lIndex] = lInfo;
			}
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 設定値クリア処理
		/// </summary>
		public void ClearItem() {
			mVirtualItemInfoList.Clear();
			mItemFieldSize = 0.0f;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテムリスト取得処理
		/// </summary>
		/// <returns>アイテムリスト</returns>
		public List<VirtualItemInfo> GetItemList() {
			// Returns the internal list itself, not a copy.
			return mVirtualItemInfoList;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテム取得処理
		/// </summary>
		/// <param name="iItemIndex">アイテム番号</param>
		/// <returns>アイテム情報</returns>
		public VirtualItemInfo GetItem(int iItemIndex) {
			// Throws for an index outside the list.
			return mVirtualItemInfoList[iItemIndex];
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテム数取得処理
		/// </summary>
		/// <returns>アイテム数</returns>
		public int GetItemVal() {
			return mVirtualItemInfoList.Count;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテム番号リスト取得処理
		/// </summary>
		/// <param name="iBeginPos">開始位置</param>
		/// <param name="iEndPos">終了位置</param>
		/// <returns>アイテム番号リスト</returns>
		public List<int> GetItemIndexList(float iBeginPos, float iEndPos) {
			// An inverted range or one ending before 0 gives an empty list.
			if (iBeginPos > iEndPos || iEndPos < 0.0f) {
				return new List<int>();
			}

			var lResult = new List<int>();
			foreach (var lIndex in Enumerable.Range(0, mVirtualItemInfoList.Count)) {
				// Overlap is inclusive at both ends, so an item touching a range edge is included;
				// e.g. range 50..60 over items 0..50 and 60..90 returns both.
				var lInfo = mVirtualItemInfoList[lIndex];
				// 範囲外判定
				if (iEndPos < lInfo.mBegin || iBeginPos > lInfo.mEnd) {
					continue;
				}

				lResult.Add(lIndex);
			}
			return lResult;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテム領域取得処理
		/// </summary>
		/// <returns>アイテム領域</returns>
		public float GetItemFieldSize() {
			return mItemFieldSize;
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 再計算処理
		/// </summary>
		public void Refresh() {
			var lItemCount = mVirtualItemInfoList.Count;
			// 要素数が無ければ
			if (lItemCount == 0) {
				mItemFieldSize = 0.0f;
			}
			// サイズを算出
			else {
				// Assumes the last item ends furthest and the first begins earliest, as AddItem
				// produces; items 0..50 and 60..90 give 90.
				mItemFieldSize = mVirtualItemInfoList[lItemCount - 1].mEnd - mVirtualItemInfoList[0].mBegin;
			}
		}
	}
}
