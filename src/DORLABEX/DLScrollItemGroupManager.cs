/*
 * Pools pre-built GUI groups found under a root object and hands them out to lines of a scroll
 * list. Initialize collects objects named Group0, Group1 and so on with their children
 * Item{group}_{n}, hides each group at zero scale, and fills a free list of group indices. Lock
 * takes a free group, records the lock ID and line and shows it at scale one. UnLock finds the
 * group by lock ID, hides it, moves its line into the cache field and returns it to the free list.
 * ItemGroupInfo is a struct, so each change is written back into mItemGroupInfoList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX {
	//----------------.
	/// <summary>
	/// スクロールアイテムグループ管理クラス
	/// </summary>
	public class DLScrollItemGroupManager {
		//-------------.
		// 構造体クラス.
		//-------------.
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテム情報構造体
		/// </summary>
		public struct ItemGroupInfo {
			public int mLockID;													// ロックID
			public int mLockLineIndex;                                          // ロックライン番号
			public int mCacheLockLineIndex;										// ロックライン番号キャッシュ
			public DLGUI mGroup;												// グループオブジェクト
			public List<GameObject> mItemList;									// オブジェクト群
		}

		//-----------.
		// メンバ変数.
		//-----------.
		private List<ItemGroupInfo> mItemGroupInfoList = new List<ItemGroupInfo>();
		/// <summary>
		/// Indices of unlocked groups. Lock takes from the end by default and UnLock inserts at the
		/// front, so a released group is handed out last by the default path.
		/// </summary>
		private List<int> mFreeIndexList;
		
		//-------.
		// メソッド.
		//-------.
		/// -----------------------------------------------------------
		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="iItemGroupObject">スクロール用のグループオブジェクト</param>
		public void Initialize(GameObject iItemGroupObject) {
			// Groupのインデックス
			var lGroupIndex = 0;
			// Numbering must be contiguous: scanning stops at the first missing Group index, and
			// likewise at the first missing Item index.
			while (true) {
				// Groupの取得
				var lGroupObj = iItemGroupObject.FindObject(string.Format("Group{0}", lGroupIndex));
				if (lGroupObj == null) { break; }

				// 構造体に格納開始
				var lInfo = new ItemGroupInfo();
				// ロックライン
				lInfo.mLockID = -1;
				// ロックライン番号
				lInfo.mLockLineIndex = -1;
				// ロックライン番号キャッシュ
				lInfo.mCacheLockLineIndex = -1;
				// グループ
				lInfo.mGroup = new DLGUI(lGroupObj);
				// Groups start hidden at zero scale until locked.
				lInfo.mGroup.SetScale(Vector2.zero);
				// アイテム群
				lInfo.mItemList = new List<GameObject>();
				var lItemIndex = 0;
				while(true) {
					var lObj = lGroupObj.FindObject(string.Format("Item{0}_{1}", lGroupIndex, lItemIndex));
					if (lObj == null) { break; }
					lInfo.mItemList.Add(lObj);
					++lItemIndex;
				}
				// アイテムリストに追加
				mItemGroupInfoList.Add(lInfo);
				
				++lGroupIndex;
			}

			// アイテムグループの個数分、フリーリストのインデックスを作成
			mFreeIndexList = Enumerable.Range(0, mItemGroupInfoList.Count).ToList();
			// 逆順に変更しておく
			mFreeIndexList.Reverse();
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// 初期状態にリセット
		/// </summary>
		public void Reset() {
			// Returns every group to hidden and free and clears the cached lines, without checking
			// current locks.
			foreach (var lInfoIndex in Enumerable.Range(0, mItemGroupInfoList.Count)) {
				var lInfo = mItemGroupInfoList[lInfoIndex];
				lInfo.mLockID = -1;
				lInfo.mLockLineIndex = -1;
				lInfo.mCacheLockLineIndex = -1;
				lInfo.mGroup.SetScale(Vector2.zero);
				mItemGroupInfoList[lInfoIndex] = lInfo;
			}

			// アイテムグループの個数分、フリーリストのインデックスを作成
			mFreeIndexList = Enumerable.Range(0, mItemGroupInfoList.Count).ToList();
			// 逆順に変更しておく
			mFreeIndexList.Reverse();
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// グループのロック処理
		/// </summary>
		/// <param name="iLockID">ロックするID</param>
		/// <param name="iLineIndex">ラインインデックス</param>
		/// <returns>ロックしたグループ情報(構造体)</returns>
		public ItemGroupInfo Lock(int iLockID, int iLineIndex) {
			// フリーリストが０個だったら
			if (mFreeIndexList.Count == 0) {
				// With no free group a default struct comes back, with null mGroup and mItemList
				// and mLockID 0, so callers must check before use.
				return new ItemGroupInfo();
			}

			// すでにロックしたことがあるかを確認
			foreach (var lFreeIndex in Enumerable.Range(0, mFreeIndexList.Count)) {
				// Prefers a free group whose cached line index equals iLockID, checking from the
				// front of the free list.
				var lGroupInfo = mItemGroupInfoList[mFreeIndexList[lFreeIndex]];
				// すでにロックしたことがある
				if (lGroupInfo.mCacheLockLineIndex == iLockID) {
					return _Lock(iLockID, iLineIndex, lFreeIndex);
				}
			}
			// Otherwise the last free entry is taken; after Initialize or Reset that is group 0,
			// then group 1, and so on.
			return _Lock(iLockID, iLineIndex, mFreeIndexList.Count - 1);
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// グループの解除処理
		/// </summary>
		/// <param name="iLockID">解除するID</param>
		public void UnLock(int iLockID) {
			// Only the first group holding iLockID is released; an iLockID of -1 releases nothing.
			foreach (var lIndex in Enumerable.Range(0, mItemGroupInfoList.Count)) {
				var lInfo = mItemGroupInfoList[lIndex];
				// ロックIDが不正またはロックが見つからない
				if (lInfo.mLockID == -1 || lInfo.mLockID != iLockID) {
					continue;
				}
				// ロックを解除
				lInfo.mLockID = -1;
				// ロックライン番号をキャッシュに格納
				lInfo.mCacheLockLineIndex = lInfo.mLockLineIndex;
				// ロックラインのインデックスを初期化
				lInfo.mLockLineIndex = -1;
				// グループオブジェクト制御
				lInfo.mGroup.SetScale(Vector2.zero);
				// アイテム情報リストに設定
				mItemGroupInfoList[lIndex] = lInfo;

				// フリーリストに空きを設定
				mFreeIndexList.Insert(0, lIndex);

				break;
			}
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// アイテムオブジェクトリスト取得処理
		/// </summary>
		/// <returns>アイテムオブジェクトリスト</returns>
		public GameObject[,] GetItemObjectList() {
			// グループが無ければ
			var lGroupCount = mItemGroupInfoList.Count;
			// With no groups an empty 0 by 0 array is returned.
			if (lGroupCount == 0) {
				return new GameObject[0, 0];
			}

			// 配列作成
			var lItemObjectList = new GameObject[mItemGroupInfoList.Count, mItemGroupInfoList[0].mItemList.Count];
			// 格納
			foreach (var lGroupIndex in Enumerable.Range(0, mItemGroupInfoList.Count)) {
				// The second dimension is sized by group 0's item count; row g holds group g's
				// items in name order.
				var lGroupInfo = mItemGroupInfoList[lGroupIndex];
				foreach (var lItemIndex in Enumerable.Range(0, lGroupInfo.mItemList.Count)) {
					lItemObjectList[lGroupIndex, lItemIndex] = lGroupInfo.mItemList[lItemIndex];
				}
			}

			return lItemObjectList;
		}

		//--------.
		// 内部処理.
		//--------.
		/// -----------------------------------------------------------
		/// <summary>
		/// グループのロック処理
		/// </summary>
		/// <param name="iLockID">ロックするID</param>
		/// <param name="iLineIndex">ラインインデックス</param>
		/// <param name="iFreeListIndex">フリーリストのインデックス</param>
		/// <returns>ロックしたグループ情報(構造体)</returns>
		private ItemGroupInfo _Lock(int iLockID, int iLineIndex, int iFreeListIndex) {
			// フリーリストの値を取得して、フリーリストから削除
			var lItemGroupInfoListIndex = mFreeIndexList[iFreeListIndex];
			// The index leaves the free list before the group is marked locked and shown at scale
			// one; the updated copy is returned.
			mFreeIndexList.RemoveAt(iFreeListIndex);

			// アイテムグループ情報(構造体)からロックしたやつをもとってくる
			var lInfo = mItemGroupInfoList[lItemGroupInfoListIndex];
			// ロックID
			lInfo.mLockID = iLockID;
			// ロックしたライン番号
			lInfo.mLockLineIndex = iLineIndex;
			// グループ
			lInfo.mGroup.SetScale(Vector2.one);
			// アイテムグループ情報リストに変更を加えたアイテムグループ情報(構造体)を設定する
			mItemGroupInfoList[lItemGroupInfoListIndex] = lInfo;

			return lInfo;
		}
	}
}
