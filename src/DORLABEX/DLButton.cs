/*
 * Concrete button that stores, for each of four statuses, lists of image and text settings keyed
 * by the target component, and answers the base class's per-status lookups by searching those
 * lists. Clicks run through OnClick. Setting a handler swaps in a fresh event that holds one
 * listener, and the base class fires it through mChangeStatusCallback. _Initialize and each setter
 * point that callback at OnClick.Invoke. SetAllText writes one string into every status's text
 * entries and then redraws the current status.
 */
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// DLButton クラス
/// </summary>
namespace DORLABEX
{
	public class DLButton : DLCustomButtonGUIBase
	{
		/// <summary>
		/// 全ステータスのボタンテキストを設定する
		/// </summary>
		/// <param name="iText">テキスト</param>
		public void SetAllText( string iText )
		{
			// Visits the four status lists in turn. An empty list adds nothing, so the text
			// reaches only statuses that already have entries.
			foreach ( List<TextInfo> lTextList in new List<TextInfo>[] { this.TextSet.Base, this.TextSet.MouseEnter, this.TextSet.Press, this.TextSet.Invalid } )
			{
				foreach ( TextInfo lTextInfo in lTextList )
				{
					lTextInfo.Text = iText;
				}
			}

			// Text reaches the Text components only during the base class's redraw, so without
			// this the new text would appear only after the next status change.
			this.Refresh();
		}

		/// <summary>
		/// ボタンをクリックした際に実行するイベントの追加を行う
		/// </summary>
		/// <param name="iCallback">イベント</param>
		public void SetOnClickEvent( Action iCallback )
		{
			// Clearing first makes each call replace the earlier handler instead of stacking
			// another listener.
			this.ClearOnClickEvent();
			this.OnClick.AddListener( () => iCallback() );

			// The lambda reads this.OnClick when it is called, not when it is built, so it fires
			// whichever event object is current.
			this.mChangeStatusCallback = () => this.OnClick.Invoke();
		}

		/// <summary>
		/// ボタンをクリックした際に実行するイベントの追加を行う (引数付き)
		/// </summary>
		/// <typeparam name="ArgType">引数の型</typeparam>
		/// <param name="iCallback">イベント</param>
		/// <param name="iArg">引数</param>
		public void SetOnClickEvent<ArgType>( Action<ArgType> iCallback, ArgType iArg )
		{
			this.ClearOnClickEvent();
			// The closure keeps the iArg given here, so every click passes that same argument.
			this.OnClick.AddListener( () => iCallback( iArg ) );

			this.mChangeStatusCallback = () => this.OnClick.Invoke();
		}

		/// <summary>
		/// ボタンをクリックした際に実行するイベントのクリア
		/// </summary>
		public void ClearOnClickEvent()
		{
			// A new event object drops all earlier listeners, including any assigned in the
			// Inspector.
			this.OnClick = new Button.ButtonClickedEvent();
			this.mChangeStatusCallback = () => this.OnClick.Invoke();
		}

		/// <summary>
		/// Initialize() 時に呼ばれる
		/// </summary>
		protected override void _Initialize()
		{
			// Until this or a setter runs, mChangeStatusCallback is null and OnPointerClick does
			// nothing.
			this.mChangeStatusCallback = () => this.OnClick.Invoke();
		}

		/// <summary>
		/// 指定イメージのボタンイメージ情報の取得
		/// </summary>
		/// <param name="iImage">ボタンイメージ情報の取得を行うイメージ</param>
		/// <param name="iStatus">取得を行うボタンイメージのステータス</param>
		/// <returns>ボタンイメージ情報</returns>
		protected override ImageInfo _GetImageInfo( Image iImage, Status iStatus )
		{
			List<ImageInfo> lImageList = null;

			switch ( iStatus )
			{
				case Status.STATUS_NONE:
				lImageList = this.ImageSet.Base;
				break;

				case Status.STATUS_ENTER:
				lImageList = this.ImageSet.MouseEnter;
				break;

				case Status.STATUS_PRESS:
				lImageList = this.ImageSet.Press;
				break;

				case Status.STATUS_INVALID:
				lImageList = this.ImageSet.Invalid;
				break;
			}

			// Returns the first entry whose Target is this exact Image, or null if there is none.
			// For null, the base class leaves that Image untouched. A status outside the four
			// cases also yields null.
			return ( lImageList == null ) ? null : lImageList.Find( iImageInfo => iImageInfo.Target == iImage );
		}

		/// <summary>
		/// 指定テキストのボタンテキスト情報の取得
		/// </summary>
		/// <param name="iText">ボタンテキスト情報の取得を行うテキスト</param>
		/// <param name="iStatus">取得を行うボタンテキストのステータス</param>
		/// <returns>ボタンテキスト情報</returns>
		protected override TextInfo _GetTextInfo( Text iText, Status iStatus )
		{
			List<TextInfo> lTextList = null;

			switch ( iStatus )
			{
				case Status.STATUS_NONE:
				lTextList = this.TextSet.Base;
				break;

				case Status.STATUS_ENTER:
				lTextList = this.TextSet.MouseEnter;
				break;

				case Status.STATUS_PRESS:
				lTextList = this.TextSet.Press;
				break;

				case Status.STATUS_INVALID:
				lTextList = this.TextSet.Invalid;
				break;
			}

			// Same lookup for Text components. A missing entry means the label keeps its current
			// text and colour.
			return ( lTextList == null ) ? null : lTextList.Find( iTextInfo => iTextInfo.Target == iText );
		}

		//ボタンが押された際に実行されるコールバック
		public Button.ButtonClickedEvent OnClick;

		//ボタンイメージ情報
		public ImageSetInfo ImageSet = new ImageSetInfo();

		//ボタンテキスト情報
		public TextSetInfo TextSet = new TextSetInfo();
	}
}
