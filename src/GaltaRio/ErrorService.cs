using System;
using System.IO;
using UnityEngine;
using MisaRel;
using GaltaRio;

namespace GaltaRio
{
//! エラー情報
/*! 
\sa GaltaRio::ErrorService
*/
/// <summary>
/// エラーサービス.
/// </summary>
public class ErrorService
{
	//! エラー理由
	public enum ErrorReason
	{
		/// <summary>
		/// None is 0 and means no error.
		/// </summary>
		None,

		// Network error
		DisconnectNetwork = 372,	//!< インターネット接続切れ
		NewVersionAvailable = 195,
		SignOut = 196,
		AgeLimit = 197,
		Maintenance = 380,
		EndService = 381,
		BeforeStart = 379,

		// File K error
		FileBroken = 186,
		NoSaveSpace = 187,

		// Platform error
		FileAPIError = -2147483648,
		NetworkAPIError = -2147483647,

		// App error
		NoReplayData = -2147483646,
		FileNotFound = -2147483645,
		UGCRestriced = -2147483644,
		CloudServiceDisabled = -2147483643,
		CreateFailed = -2147483642,	//!< セーブデータ作成失敗
		WriteFailed = -2147483641,	//!< 書き込み失敗
		DataBroken = -2147483640,	//!< データ破損
	}

	/// <summary>
	/// インターネット接続チェック.
	/// </summary>
	/// <returns>有効時true.</returns>
	private bool isNetworkConnected()
	{
		// UnityEngine系
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// サインイン状態のチェック.
	/// </summary>
	/// <returns>有効時true.</returns>
	private bool isSignedIn()
	{
		bool value = false;
		
		// Any exception from the Steam call is logged and counted as signed out.
		try {
			value = Steamworks.SteamUser.BLoggedOn();
		}
		catch (Exception e) {
			Debug.Log("in NetSystem IsSignedIn : " + e.Message);
		}
		
		return true && value;
	}


	/// <summary>
	/// ネットワーク障害の理由を取得.
	/// </summary>
	/// <param name="skipCheckUGC">UGCのチェックをスキップ.</param>
	/// <returns>ネットワーク障害の理由.</returns>
	public ErrorReason getNetworkReason(bool skipCheckUGC = false)
	{
		// Checks run in order: network, then sign-in, then cloud. The first failure wins, so being
		// offline hides a sign-out.
		if( ! isNetworkConnected() ) {
			return ErrorReason.DisconnectNetwork;
		}
		if ( ! isSignedIn() ) {
			return ErrorReason.SignOut;
		}
		if( ! isCloudStorageEnable() ) {
			return ErrorReason.CloudServiceDisabled;
		}
		return ErrorReason.None;
	}

	/// <summary>
	/// ネットワーク障害の理由を取得.
	/// </summary>
	/// <param name="message">ネットワークのエラーメッセージ.</param>
	/// <param name="skipCheckUGC">UGCのチェックをスキップ.</param>
	/// <returns>ネットワーク障害の理由.</returns>
	public ErrorReason getNetworkReasonAll(Message message, bool skipCheckUGC = false)
	{
		
		// When cloud storage is disabled, this is returned before the message is read at all.
		if( ! isCloudStorageEnable()) {
			return ErrorReason.CloudServiceDisabled;
		}

		return getReason(message);
	}



	/// <summary>
	/// ファイル障害の理由を取得.
	/// </summary>
	/// <param name="message">ファイルのエラーメッセージ.</param>
	/// <returns>ファイル障害の理由.</returns>
	public ErrorReason getFileReason(Message message)
	{
		return getReason(message);
	}

	/// <summary>
	/// ネットワーク障害の理由を取得.
	/// </summary>
	/// <param name="message">ネットワークのエラーメッセージ.</param>
	/// <returns>ネットワーク障害の理由.</returns>
	public ErrorReason getNetworkReason(Message message)
	{
		if( ! isCloudStorageEnable()) {
			return ErrorReason.CloudServiceDisabled;
		}
		return getReason(message);
	}



	/// <summary>
	/// 障害の理由を取得.
	/// </summary>
	/// <param name="message">メッセージ.</param>
	/// <returns>障害の理由.</returns>
	private ErrorReason getReason(Message message)
	{
		ErrorReason reason = ErrorReason.None;
		// If the message type has no Accept override, the callback never fires and None is
		// returned.
		message.AcceptSome( new MessageParser( (ErrorReason val) => { reason = val; } ) );
		return reason;
	}
		
	/// <summary>
	/// クラウド保存が可能かどうか
	/// </summary>
	/// <returns> true クラウド保存可, false ローカル保存するしかない</returns>
	public bool isCloudStorageEnable()
	{
		return SteamService.Instance.isCloudStorageEnable();
	}


	/// <summary>
	/// メッセージパーサー.
	/// </summary>
	private struct MessageParser : MessageAcceptable,FileBrokenMessageAcceptable,MisaRel.W64NetworkMessageAcceptable,X64MessageAcceptable
	{
		/// <summary>
		/// This is a struct, but the lambda writes to a variable it captured, so the result still
		/// reaches the caller.
		/// </summary>
		public delegate void Accept(ErrorReason reason);
		private Accept accept;

		/// <summary>
		/// MessageParseのコンストラクタ.
		/// </summary>
		/// <param name="_accept">対応関数.</param>
		public MessageParser(Accept _accept)
		{
			accept = _accept;
		}


		/// <summary>
		/// ファイルアクセスエラーWin用.
		/// </summary>
		/// <param name="message">エラーメッセージ.</param>
		public void acceptX64ExceptionFileMessage(X64ExceptionFileMessage message)
		{
			accept(ErrorReason.FileAPIError);
		}

		/// <summary>
		/// ファイルが取得できなかったエラーメッセージの設定.
		/// </summary>
		/// <param name="message">エラーメッセージ.</param>
		public void AcceptFileBrokenMessage(FileBrokenMessage message)
		{
			accept(ErrorReason.FileBroken);
		}

		/// <summary>
		/// ネットワーク通信できなかったエラーメッセージの設定.
		/// </summary>
		/// <param name="mes">エラーメッセージ.</param>
		public void AcceptW64NetworkMessage(W64NetworkMessage mes)
		{
			accept(ErrorReason.NetworkAPIError);
		}
	}
}
}
