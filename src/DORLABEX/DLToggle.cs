/*
 * A button that holds an on/off state and picks its image and text settings from separate on and
 * off sets. _Initialize installs the base class's status-change callback, which flips IsOn,
 * invokes OnChangeToggle with ToggleID and the new state, then calls Refresh. _GetImageInfo and
 * _GetTextInfo look up the entry matching the current IsOn and status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DORLABEX {
	//--------------.
	/// <summary>
	/// DLトグルクラス
	/// </summary>
    public class DLToggle : DLCustomButtonGUIBase {
		//----------------.
		/// <summary>
		/// トグルデリゲートクラス
		/// </summary>
		[Serializable]
		public class DLToggleEvent : UnityEvent<int, bool> { }

		/// <summary>ON/OFF</summary>
		public bool IsOn = false;
		/// <summary>トグルID</summary>
		public int ToggleID = 0;
		
		/// <summary>トグル変化時のコールバックイベント</summary>
		public DLToggleEvent OnChangeToggle = null;

		/// <summary>OFF状態の色情報定義</summary>
		public ImageSetInfo OffImageSet = new ImageSetInfo();
		/// <summary>ON状態の色情報定義</summary>
		public ImageSetInfo OnImageSet = new ImageSetInfo();

		/// <summary>OFF状態のテキスト定義</summary>
		public TextSetInfo OffTextSet = new TextSetInfo();
		/// <summary>ON状態のテキスト定義</summary>
		public TextSetInfo OnTextSet = new TextSetInfo();

		/// -----------------------------------------------------------
		/// <summary>
		/// 全テキストの設定処理
		/// </summary>
		/// <param name="iText">設定するテキスト情報</param>
		public void SetAllText(string iText) {
			// Covers all four status lists of both sets, so the text is the same whichever state
			// is shown.
			var lTextInfoList = new List<TextInfo>[] { 
				OffTextSet.Base, OffTextSet.MouseEnter, OffTextSet.Press, OffTextSet.Invalid, 
				OnTextSet.Base, OnTextSet.MouseEnter, OnTextSet.Press, OnTextSet.Invalid,
			};
			foreach (var lTextInfo1 in lTextInfoList) {
				foreach (var lTextInfo2 in lTextInfo1) {
					lTextInfo2.Text = iText;
				}
			}

			//--------------------.
			// 各種状態の色の再設定.
			//--------------------.
			Refresh();
		}

		/// -----------------------------------------------------------
		/// <summary>
		/// 初期化処理
		/// </summary>
		protected override void _Initialize() {
			// トグル変化時に変換するように設定
			mChangeStatusCallback = () => {
				// IsOn flips before the event is invoked, so listeners see the new value; a
				// DLToggleGroup listener may set IsOn again before this Refresh runs.
				IsOn = !IsOn;
				OnChangeToggle.Invoke(ToggleID, IsOn);
				Refresh();
			};
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// イメージ情報取得処理
		/// </summary>
		/// <param name="iImage">取得するイメージ</param>
		/// <param name="iStatus">取得するステータス</param>
		/// <returns>イメージ情報</returns>
		protected override ImageInfo _GetImageInfo(Image iImage, Status iStatus) {

			List<ImageInfo> lInfoList = null;
			// The set follows IsOn and the list follows the status; a status not listed leaves the
			// list null.
			var lImageSetInfo = IsOn ? OnImageSet : OffImageSet;
			switch (iStatus) {
				case Status.STATUS_NONE:		lInfoList = lImageSetInfo.Base; break;
				case Status.STATUS_ENTER:		lInfoList = lImageSetInfo.MouseEnter; break;
				case Status.STATUS_PRESS:		lInfoList = lImageSetInfo.Press; break;
				case Status.STATUS_INVALID:		lInfoList = lImageSetInfo.Invalid; break;
			}

			// Returns the first entry whose Target is this Image, or null when none matches or no
			// list was chosen.
			return lInfoList?.Find(iImageInfo => iImageInfo.Target == iImage);
		}
		/// -----------------------------------------------------------
		/// <summary>
		/// テキスト情報取得処理
		/// </summary>
		/// <param name="iText">取得するテキスト</param>
		/// <param name="iStatus">取得するステータス</param>
		/// <returns>テキスト情報</returns>
		protected override TextInfo _GetTextInfo(Text iText, Status iStatus) {

			List<TextInfo> lInfoList = null;
			// Same selection as _GetImageInfo, for Text targets.
			var lTextInfo = IsOn ? OnTextSet : OffTextSet;
			switch (iStatus) {
				case Status.STATUS_NONE:			lInfoList = lTextInfo.Base; break;
				case Status.STATUS_ENTER:			lInfoList = lTextInfo.MouseEnter; break;
				case Status.STATUS_PRESS:			lInfoList = lTextInfo.Press; break;
				case Status.STATUS_INVALID:         lInfoList = lTextInfo.Invalid; break;
			}

			return lInfoList?.Find(iTextInfo => iTextInfo.Target == iText);
		}
	}
}
