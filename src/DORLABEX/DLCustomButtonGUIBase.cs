/*
 * Abstract UGUI button base that tracks a pointer-driven status and restyles its registered Image
 * and Text components to match. Pointer handlers move mStatus between none, enter and press.
 * SetStatus redraws only on a real change. Refresh redraws from GetStatus, which reports invalid
 * whenever Interactable is false. The redraw walks ImageList and TextList, asks the subclass for
 * each component's entry in that status, and applies sprite, text and colours through DLGUI.
 * Clicks call the subclass-supplied mChangeStatusCallback only while Interactable is true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// DLCustomButtonGUIBase クラス
/// </summary>
namespace DORLABEX
{
	[DisallowMultipleComponent]
	public abstract class DLCustomButtonGUIBase : DLCustomGUIBase,
	IPointerClickHandler,
	IPointerDownHandler, IPointerUpHandler,
	IPointerEnterHandler, IPointerExitHandler
	{
		/// <summary>
		/// ボタンステータス情報
		/// </summary>
		public enum Status
		{
			/// <summary>
			/// Values 0 to 3 match the indices used by the ImageSetInfo and TextSetInfo indexers,
			/// so casting a Status to int selects its list.
			/// </summary>
			STATUS_NONE = 0,
			STATUS_ENTER,
			STATUS_PRESS,
			STATUS_INVALID,
		}

		/// <summary>
		/// ボタンのボタンイメージ情報
		/// </summary>
		[Serializable]
		public class ImageInfo
		{
			//ボタンイメージ
			public Image Target;
			//イメージ
			public Sprite Image;
			//カラー
			public Color Color = Color.white;
		}

		/// <summary>
		/// ボタンのボタンイメージ情報セット
		/// </summary>
		[Serializable]
		public class ImageSetInfo
		{
			/// <summary>
			/// 指定ステータスのボタンイメージ情報リストを取得
			/// </summary>
			/// <param name="iIndex">取得を行うデータのステータス</param>
			/// <returns>ボタンイメージ情報リストを返す。ステータスが不明ならnullを返す。</returns>
			public List<ImageInfo> this[ int iIndex ]
			{
				get
				{
					// Index 0 to 3 picks the list for the Status with that value. Any other index
					// gives null.
					switch ( iIndex )
					{
						case 0: return this.Base;
						case 1: return this.MouseEnter;
						case 2: return this.Press;
						case 3: return this.Invalid;
					}

					return null;
				}
			}

			//通常時のボタンイメージ情報
			public List<ImageInfo> Base = new List<ImageInfo>();
			//マウスホバー時のボタンイメージ情報
			public List<ImageInfo> MouseEnter = new List<ImageInfo>();
			//マウス押下時のボタンイメージ情報
			public List<ImageInfo> Press = new List<ImageInfo>();
			//無効時のボタンイメージ情報
			public List<ImageInfo> Invalid = new List<ImageInfo>();
		}

		/// <summary>
		/// ボタンのボタンテキスト情報
		/// </summary>
		[Serializable]
		public class TextInfo
		{
			//ボタンテキスト
			public Text Target;
			//テキスト
			[TextArea( 0, 100 )]
			public string Text = string.Empty;
			//カラー
			public Color Color = Color.white;
		}

		/// <summary>
		/// ボタンのボタンテキスト情報セット
		/// </summary>
		[Serializable]
		public class TextSetInfo
		{
			/// <summary>
			/// 指定ステータスのボタンテキスト情報リストを取得
			/// </summary>
			/// <param name="iIndex">取得を行うデータのステータス</param>
			/// <returns>ボタンテキスト情報リストを返す。ステータスが不明ならnullを返す。</returns>
			public List<TextInfo> this[ int iIndex ]
			{
				get
				{
					// Same mapping as the image indexer: 0 is Base, 1 MouseEnter, 2 Press, 3
					// Invalid, and anything else gives null.
					switch ( iIndex )
					{
						case 0: return this.Base;
						case 1: return this.MouseEnter;
						case 2: return this.Press;
						case 3: return this.Invalid;
					}

					return null;
				}
			}

			//通常時のボタンテキスト情報
			public List<TextInfo> Base = new List<TextInfo>();
			//マウスホバー時のボタンテキスト情報
			public List<TextInfo> MouseEnter = new List<TextInfo>();
			//マウス押下時のボタンテキスト情報
			public List<TextInfo> Press = new List<TextInfo>();
			//無効時のボタンテキスト情報
			public List<TextInfo> Invalid = new List<TextInfo>();
		}

		/// <summary>
		/// ステータスを設定する
		/// </summary>
		/// <param name="iStatus">ステータス情報</param>
		public void SetStatus( Status iStatus )
		{
			// Skipping an unchanged status avoids redrawing on repeated pointer events.
			if ( this.mStatus != iStatus )
			{
				this.mStatus = iStatus;
				this.Refresh();
			}
		}

		/// <summary>
		/// ステータスを取得する
		/// </summary>
		/// <returns>ステータス情報</returns>
		public Status GetStatus()
		{
			// mStatus keeps following the pointer while not interactable. Setting Interactable
			// back to true and calling Refresh therefore shows the state the pointer is really in.
			// Changing Interactable alone does not redraw.
			return ( this.Interactable == true ) ? this.mStatus : Status.STATUS_INVALID;
		}

		/// <summary>
		/// 情報を最新にする
		/// </summary>
		public override void Refresh()
		{
			this._SetStatus( this.GetStatus() );
		}

		/// <summary>
		/// ボタンクリック時に呼ばれる
		/// </summary>
		/// <param name="iEventData"></param>
		public void OnPointerClick( PointerEventData iEventData )
		{
			// Clicks are dropped while not interactable, and also while no callback has been set.
			if ( this.Interactable && this.mChangeStatusCallback != null )
			{
				this.mChangeStatusCallback();
			}
		}

		/// <summary>
		/// マウス押下時に呼ばれる
		/// </summary>
		/// <param name="iEventData"></param>
		public void OnPointerDown( PointerEventData iEventData )
		{
			// Press is reached only from enter. For example, a press arriving while the status is
			// still none is ignored.
			if ( this.mStatus == Status.STATUS_ENTER )
			{
				this.SetStatus( Status.STATUS_PRESS );
			}
		}

		/// <summary>
		/// マウスアップ時に呼ばれる
		/// </summary>
		/// <param name="iEventData"></param>
		public void OnPointerUp( PointerEventData iEventData )
		{
			// Releasing from enter or press returns to enter, since the pointer is treated as
			// still over the button. From none nothing changes.
			if ( this.mStatus != Status.STATUS_NONE )
			{
				this.SetStatus( Status.STATUS_ENTER );
			}
		}

		/// <summary>
		/// マウスホバー時に呼ばれる
		/// </summary>
		/// <param name="iEventData"></param>
		public void OnPointerEnter( PointerEventData iEventData )
		{
			// Only from none, so an enter arriving while pressed keeps the press look.
			if ( this.mStatus == Status.STATUS_NONE )
			{
				this.SetStatus( Status.STATUS_ENTER );
			}
		}

		/// <summary>
		/// マウスエリア外だったら実行
		/// </summary>
		/// <param name="iEventData"></param>
		public void OnPointerExit( PointerEventData iEventData )
		{
			// Leaving always resets to none, even mid-press. A later release then stays at none
			// because of the check in OnPointerUp.
			this.SetStatus( Status.STATUS_NONE );
		}

		/// <summary>
		/// 指定情報に合わせて、ボタンの見た目を設定する
		/// </summary>
		/// <param name="iStatus">設定を行う情報</param>
		private void _SetStatus( Status iStatus )
		{
			//リストに登録されているイメージを所得
			foreach ( var lImage in this.ImageList.Where( iImage => iImage != null ) )
			{
				//指定情報に合わせて、ボタンイメージ情報を取得
				ImageInfo lImageInfo = this._GetImageInfo( lImage, iStatus );

				//指定情報のボタンイメージ情報が存在しないか？
				if ( lImageInfo == null )
				{ 
					// A component without an entry for this status keeps its current sprite and
					// colour.
					continue;
				}

				// A fresh DLGUI wrapper is made for each component on every redraw.
				DLGUI lGUI = new DLGUI( lImage.gameObject );

				lGUI.SetImage( lImageInfo.Image );
				lGUI.SetImageColor( lImageInfo.Color );
			}

			//リストに登録されているテキストを取得
			foreach ( var lText in this.TextList.Where( iText => iText != null ) )
			{
				//指定情報に合わせて、ボタンテキスト情報を取得
				TextInfo lTextInfo = this._GetTextInfo( lText, iStatus );

				//指定情報のボタンテキスト情報が存在しないか？
				if ( lTextInfo == null )
				{
					// Labels without an entry for this status keep their current text and colour.
					continue;
				}

				DLGUI lGUI = new DLGUI( lText.gameObject );

				// Text and colour are both rewritten, so each status entry must hold the full
				// label, not only a colour change.
				lGUI.SetText( lTextInfo.Text );
				lGUI.SetTextColor( lTextInfo.Color );
			}
		}

		/// <summary>
		/// 指定イメージのボタンイメージ情報の取得
		/// </summary>
		/// <param name="iImage">ボタンイメージ情報の取得を行うイメージ</param>
		/// <param name="iStatus">取得を行うボタンイメージのステータス</param>
		/// <returns>ボタンイメージ情報</returns>
		protected abstract ImageInfo _GetImageInfo( Image iImage, Status iStatus );

		/// <summary>
		/// 指定テキストのボタンテキスト情報の取得
		/// </summary>
		/// <param name="iText">ボタンテキスト情報の取得を行うテキスト</param>
		/// <param name="iStatus">取得を行うボタンテキストのステータス</param>
		/// <returns>ボタンテキスト情報</returns>
		protected abstract TextInfo _GetTextInfo( Text iText, Status iStatus );

		//ボタンが押された際に実行する弾き出すアクション
		protected Action mChangeStatusCallback;

		//ステータス
		private Status mStatus;

		//インタラクティブされているか
		public bool Interactable = true;

		//リストに登録されているイメージ
		[HideInInspector]
		public List<Image> ImageList = new List<Image>();

		//リストに登録されているテキスト
		[HideInInspector]
		public List<Text> TextList = new List<Text>();
	}
}
