/*
 * Makes a set of DLToggle components behave as a radio group driven by SelectIndex. _Initialize
 * gives each non-null toggle its array index as ToggleID and routes its change event to
 * _OnChangeToggle. Refresh turns on only the toggle at SelectIndex, and when IsValidNonSelect is
 * set, turning the selected toggle off leaves SelectIndex at -1.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DORLABEX {
	//----------------.
	/// <summary>
	/// ラジオボタンクラス
	/// </summary>
	[DisallowMultipleComponent]
	public class DLToggleGroup : DLCustomGUIBase {
		//---------------.
		/// <summary>
		/// 複数トグルのコールバッククラス
		/// </summary>
		[System.Serializable]
		public class DLToggleGroupEvent : UnityEvent<int, int, DLToggleGroup> { };

		/// <summary>選択中の番号</summary>
		public int SelectIndex = 0; 
		/// <summary>選択しない時間帯を有効にする</summary>
		public bool IsValidNonSelect = false;
		/// <summary>トグルを切り替えた時のコールバック</summary>
		public DLToggleGroupEvent OnChangeToggle = null;

		/// <summary>対象となるトグル群</summary>
		public DLToggle[] ToggleList = new DLToggle[0];
		
		/// -----------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void _Initialize() {
			// i個の番号を作成
			var lTargetIndex = Enumerable.Range(0, ToggleList.Length);
			// 各番号に対してチェック
			foreach (var lIndex in lTargetIndex) {
				var lToggle = ToggleList[lIndex];
				// nullはスキップ
				if (lToggle == null) {
					continue;
				}

				// 入力コールバック
				lToggle.ToggleID = lIndex;
				lToggle.IsOn = (lIndex == SelectIndex);
				// A new event replaces whatever the toggle had, so listeners attached to it
				// beforehand no longer run.
				lToggle.OnChangeToggle = new DLToggle.DLToggleEvent();
				lToggle.OnChangeToggle.AddListener(_OnChangeToggle);
			}
		}

		/// <summary>
		/// 再計算処理
		/// </summary>
		public override void Refresh() {
			// i個の番号を作成
			var lTargetIndex = Enumerable.Range(0, ToggleList.Length);
			// 各番号に処理
			foreach (var lIndex in lTargetIndex) {
				var lToggle = ToggleList[lIndex];
				// nullはスキップ
				if (lToggle == null) {
					continue;
				}

				// 更新
				lToggle.IsOn = (lIndex == SelectIndex);
				lToggle.Refresh();
			}
		}

		//--------.
		// 内部処理.
		//--------.
		/// <summary>
		/// トグル変更ハンドラ
		/// </summary>
		private void _OnChangeToggle(int iToggleID, bool iIsOn) {
			// トグルオンならオンのインデックスを変更
			if (iIsOn) {
				var lPrevIndex = SelectIndex;
				SelectIndex = iToggleID;
				// The group event receives the previous index, the new index and the group.
				OnChangeToggle.Invoke(lPrevIndex, iToggleID, this);
			}
			// トグルがオフならOnのインデックスを入力
			else if (IsValidNonSelect) {
				var lPrevIndex = SelectIndex;
				SelectIndex = -1;
				OnChangeToggle.Invoke(lPrevIndex, -1, this);
			}

			// Refresh re-derives every IsOn from SelectIndex; e.g. turning off the selected toggle
			// while IsValidNonSelect is false leaves SelectIndex unchanged, so that toggle is
			// switched back on.
			Refresh();
		}
	}
}
