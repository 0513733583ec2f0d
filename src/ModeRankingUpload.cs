/*
 * Runs a score attack ranking upload as a phase machine driven by coroutines. _Initialize
 * subscribes to the current user's ranking events, creates a loading icon, then loops over _phase,
 * and the UPLOAD phase runs _UploadData. _UploadData sends the course ID, total score and
 * serialized replay, then polls _lastRankingEvent, which the success and failure callbacks fill
 * in. Error dialogs change _phase when they close: retry sets RESTART, which reruns from INIT, and
 * the abort message sets END. _Terminate removes the handlers and reports RankingUploadEnd to
 * ModeManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using GaltaRio;
using UserInfo;

public class ModeRankingUpload : UI.ModeDLBase {
	/// <summary>
	/// Outcome of the latest send as reported by the ranking callbacks; CONTINUE means no reply has
	/// arrived yet.
	/// </summary>
	private struct RankingEvent {
		public enum Result {
			CONTINUE = 0,
			SUCCEED,
			FAILURE,
		};

		public Result _result;
		public MisaRel.NetworkMessage _reason;
		public bool isNewRecord;

		public void Reset() {
			_result = Result.CONTINUE;
			_reason = null;
			isNewRecord = false;
		}
	};

	private RankingEvent _lastRankingEvent;

	private enum Phase : int {
		INIT,
		RESTART,
		UPLOAD,
		SUCCEED,
		ERROR,
		DIALOG,
		END,
	};

	/// <summary>
	/// Shared by both coroutine loops and the dialog close callbacks, which is how a dialog choice
	/// moves the flow forward; starts at INIT.
	/// </summary>
	private Phase _phase;

	protected override IEnumerator _Initialize() {
		_lastRankingEvent._result = RankingEvent.Result.CONTINUE;

		{
			var userProfile = Framework.Instance.currentUserProfile;
			var ranking = userProfile.Ranking;

			// Two handlers on the same error event: OnSendRankingError records the failure,
			// OnSendRankingErrorDialog shows the matching dialog.
			ranking.SendRankingError += this.OnSendRankingError;
			ranking.SendRankingError += this.OnSendRankingErrorDialog;
			ranking.SentRanking += this.OnSendRankingSucceed;
		}

		if(ModeManager.Instance.LoadingIcon != null) {
			_waitingIcon = UnityEngine.Object.Instantiate(ModeManager.Instance.LoadingIcon);
			_waitingIcon.Initialize();
			_waitingIcon.transform.SetParent(CanvasManager.Instance.FindCanvas(PCE2Canvas.CanvasType.UI).transform,false);
		}

		bool isWorking = true;
		while(isWorking) {
			switch(_phase) {
				// Resets the event record so a reply from an earlier attempt cannot be read as the
				// result of a retry.
				case Phase.INIT: {
					_lastRankingEvent.Reset();
					_phase = Phase.UPLOAD;
					// In PVMode no upload is attempted and the mode goes straight to END.
					if(Framework.Instance.PVMode) {
						_phase = Phase.END;
					}
				}break;
				case Phase.RESTART:{
					_phase = Phase.INIT;
				}break;
				case Phase.UPLOAD: {
					yield return StartCoroutine(_UploadData());
				}break;
				case Phase.SUCCEED: {
					yield return 0;
				}break;
				// Yields one frame per pass until a dialog callback sets RESTART or END.
				case Phase.ERROR: {
					yield return 0;
				}break;
				case Phase.END: {
					if(_waitingIcon != null) {
						UnityEngine.Object.Destroy(_waitingIcon.gameObject);
						_waitingIcon = null;
					}
					isWorking = false;
				}break;
			}
		}
		// Reached only after END has destroyed the icon.
		End(false);
	}
	
	/// <summary>
	/// Waits one frame, then unsubscribes the same three handlers that _Initialize added.
	/// </summary>
	protected override IEnumerator _Terminate() {
		yield return 0;
		{
			var userProfile = Framework.Instance.currentUserProfile;
			var ranking = userProfile.Ranking;

			ranking.SendRankingError -= this.OnSendRankingErrorDialog;
			ranking.SendRankingError -= this.OnSendRankingError;
			ranking.SentRanking -= this.OnSendRankingSucceed;
		}
		
		ModeManager.SEventParam eventParam = new ModeManager.SEventParam();
		eventParam.type = ModeManager.EventType.RankingUploadEnd;
		ModeManager.Instance.NotifyEvent(ref eventParam);
	}


	// もしサインアウトされていれば何もせず終了
	private bool _isSignedOut = false;
	/// <summary>
	/// Sets the flag that _UploadData reads before it sends and again while it waits in ERROR.
	/// </summary>
	public override void NotifySignedOut()
	{
		_isSignedOut = true;
	}



	IEnumerator _UploadData() {
		GameVersionDisplay.Instance.BeginState(GameVersionDisplay.State.UploadRanking);
		
		ShowIcon();
		bool isWorking = true;
		// A signed-out user, a guest, or any mode other than non-practice score attack ends the
		// mode without sending.
		if(_isSignedOut) {
			_phase = Phase.END;
			isWorking = false;
		}
		else if(Property.Instance.MiscData.IsGuestPlayer) {
			_phase = Phase.END;
			isWorking = false;
		}
		else if(Property.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK &&
				!Property.Instance.GameSetting.GetGameModeSetting().IsPractice()) {
			GamePlayInfo gameInfo = GameFramework.Instance.GetGamePlayInfo();
			if(gameInfo != null) {
				// If a network problem is found, CheckNetworkError has already opened a dialog,
				// and isWorking stays true so the wait loop below stays open until that dialog
				// changes _phase.
				if(!CheckNetworkError(false)) {
					int courceId = Property.Instance.GameSetting.GetGameModeSetting().GetCourceId();
					ulong score = (ulong)gameInfo.ScoreMng.Score.Total;
	
					ReplayRecord replayRecord = Property.Instance.GetReplayRecord(courceId);
					
					if(replayRecord != null) {
						byte[] replayData = replayRecord.Serialize(true);

						{
							var userProfile = Framework.Instance.currentUserProfile;
							var ranking = userProfile.Ranking;
							// false means the send did not start; it is handled by the general
							// error dialog below.
							isWorking = ranking.SendGameDataByCourseID(courceId, score, replayData);
						}
					}
					else {
						isWorking = false;
					}
				}
			}
			else {
				isWorking = false;
			}

			// Reached when game info or the replay record is missing, or when the send fails to
			// start; the player is offered a retry.
			if(isWorking == false) {
				HideIcon();
				isWorking = true;
				_phase = Phase.ERROR;
				OpenGeneralErrorDialog(false);
			}
		}
		else {
			_phase = Phase.END;
			isWorking = false;
		}
		
		// Yields before each check, so a callback or dialog has had at least one frame to change
		// _phase or _lastRankingEvent.
		while(isWorking) {
			yield return 0;

			switch(_phase) {
				case Phase.RESTART: {
					isWorking = false;
				}break;
				case Phase.UPLOAD: {
					switch(_lastRankingEvent._result) {
						case RankingEvent.Result.CONTINUE: {
						}break;
						case RankingEvent.Result.SUCCEED: {
							Debug.Log("RankingData upload succeed");
							_phase = Phase.SUCCEED;
						}break;
						// Only logs; the dialog opened by OnSendRankingErrorDialog is what moves
						// _phase.
						case RankingEvent.Result.FAILURE: {
							Debug.Log("RankingData upload failure");
						}break;
					}
				}break;
				case Phase.SUCCEED: {
					isWorking = false;
				}break;
				case Phase.ERROR: {
					// A sign-out while an error dialog is open ends the upload instead of waiting
					// on the dialog.
					if (_isSignedOut) {
						_phase = Phase.END;
						isWorking = false;
						break;
					}
				} break;
				case Phase.END: {
					isWorking = false;
				}break;
			}
		}
		HideIcon();
		GameVersionDisplay.Instance.EndState(GameVersionDisplay.State.UploadRanking);
		
		// RESTART is left in place so the _Initialize loop sends it back through INIT.
		if(_phase == Phase.RESTART) {
			yield break;
		}

		// SUCCEED becomes END, so _Initialize tears down the icon and finishes.
		if(_phase == Phase.SUCCEED) {
			_phase = Phase.END;
		}
	}

	private void OpenMessage(MultiLanguageTextManager.TextID textId, bool isReplay) {
		// Converts the enum value to its name, because text lookup is done by string.
		OpenMessage(Enum.GetName(typeof(MultiLanguageTextManager.TextID), textId), isReplay);
	}
	
	private void OpenMessage(string textId, bool isReplay) {
		UI.PCE2DialogParam dialogParam = new UI.PCE2DialogParam();
		dialogParam.LayoutMessage(null, MultiLanguageTextManager.Instance.GetText(textId));
		// Closing the message does not end the mode directly; it leads to the abort message, and
		// _phase is DIALOG in between.
		dialogParam.OnDestroyEvent = (iIndex) => {
			_phase = Phase.DIALOG;
			OpenAbortMessage(isReplay);
		};
		DialogManager.Instance.ShowDialog(dialogParam);
	}
	
	private void OpenAbortMessage(bool isReplay) {
		// isReplay only selects between the replay and score versions of the cancel text; closing
		// this dialog ends the mode.
		MultiLanguageTextManager.TextID textId = (isReplay ? MultiLanguageTextManager.TextID.System_Error39_UploadCancelRP : MultiLanguageTextManager.TextID.System_Error36_UploadCancelS);
		UI.PCE2DialogParam dialogParam = new UI.PCE2DialogParam();
		dialogParam.LayoutMessage(null, MultiLanguageTextManager.Instance.GetText(textId));
		dialogParam.OnDestroyEvent = (iIndex) => {
			_phase = Phase.END;
		};
		DialogManager.Instance.ShowDialog(dialogParam);
	}

	private UI.PCE2DialogParam OpenYesNoDialog(MultiLanguageTextManager.TextID textId, int initSelect) {
		return OpenYesNoDialog(Enum.GetName(typeof(MultiLanguageTextManager.TextID), textId), initSelect);
	}
	
	/// <summary>
	/// Returns the shown dialog's parameters so the caller can attach OnDestroyEvent afterwards.
	/// </summary>
	private UI.PCE2DialogParam OpenYesNoDialog(string textId, int initSelect) {
		UI.PCE2DialogParam dialogParam = new UI.PCE2DialogParam();
		string text = MultiLanguageTextManager.Instance.GetText(textId);
		dialogParam.LayoutYesNoSelectMessage(text, false, initSelect);
		DialogManager.Instance.ShowDialog(dialogParam);
		return dialogParam;

	}

	private void OpenGeneralErrorDialog(bool isReplay) {
		MultiLanguageTextManager.TextID textId = (isReplay ? MultiLanguageTextManager.TextID.System_Error35_RereadRP : MultiLanguageTextManager.TextID.System_Error34_RereadS);
	
		UI.PCE2DialogParam dialogParam = OpenYesNoDialog(textId, 0);
		// Index 0, which is selected at first, retries; any other choice aborts.
		dialogParam.OnDestroyEvent = (int iSelectIndex) => {
			if(iSelectIndex == 0) {
				_phase = Phase.RESTART;
			}
			else {
				OpenAbortMessage(isReplay);
			}
		};
	}



	/// <summary>
	/// Returns true only for the five reasons handled below, after opening a dialog for it; any
	/// other reason returns false and leaves _phase unchanged.
	/// </summary>
	private bool CheckNetworkError(bool isReplay) {
		ErrorService errorService = PlatformManageObject.errorService;
		ErrorService.ErrorReason reason = errorService.getNetworkReason(false);
		
		bool haveError = false;
		switch(reason) {
			case ErrorService.ErrorReason.DisconnectNetwork: {
				// ネットワーク接続失敗
				_phase = Phase.ERROR;
				
				MultiLanguageTextManager.TextID textId = (isReplay ? MultiLanguageTextManager.TextID.System_Error32_ConnectFailedRP : MultiLanguageTextManager.TextID.System_Error31_ConnectFailedS);
				UI.PCE2DialogParam dialogParam = OpenYesNoDialog(textId, 0);
				dialogParam.OnDestroyEvent = (int iSelectIndex) => {
					if(iSelectIndex == 0) {
						_phase = Phase.RESTART;
					}
					else {
						OpenAbortMessage(isReplay);
					}
				};
				haveError = true;
			}break;
			case ErrorService.ErrorReason.NewVersionAvailable: {
				// 古いバージョンで起動した時
				_phase = Phase.ERROR;
				
				MultiLanguageTextManager.TextID textId = MultiLanguageTextManager.TextID.Common_Error10_Update;
				OpenMessage(textId, isReplay);
				haveError = true;
			}break;
			// Unlike the other cases, this one leaves _phase as it is until the dialog closes.
			case ErrorService.ErrorReason.SignOut: {
				// サインアウトされた時
				string textId = (isReplay ? "SCATK_SB_Error01_SignOutRP1" : "SCATK_SB_Error01_SignOutS");
				UI.PCE2DialogParam dialogParam = OpenYesNoDialog(textId, 0);
				dialogParam.OnDestroyEvent = (iSelectIndex) => {
					if(iSelectIndex == 0) {
						_phase = Phase.RESTART;
					}
					else {
						OpenAbortMessage(isReplay);
					}
				};
				haveError = true;
			}break;
			case ErrorService.ErrorReason.AgeLimit: {
				// 年齢制限
				_phase = Phase.ERROR;
				
				string textId = "SCATK_SB_Error07_AgeLimit";
				OpenMessage(textId, isReplay);
				haveError = true;
			}break;
			case ErrorService.ErrorReason.UGCRestriced: {
				// ユーザー制作コンテンツ制限
				_phase = Phase.ERROR;
				
				string textId = "SCATK_SB_Error07_AgeLimit";
				OpenMessage(textId, isReplay);
				haveError = true;
			}break;
		}
		return haveError;
	}



	/// <summary>
	/// Checks the general network state first; only when that finds nothing is the server message
	/// classified.
	/// </summary>
	public void OnSendRankingErrorDialog(MisaRel.NetworkMessage message) {
		// ネットワークの基本的なチェック処理はここで行えるようにする
		bool isReplay = false;
		if(CheckNetworkError(isReplay)) {
			return;
		}
		
		_phase = Phase.ERROR;
		
		ErrorService errorService = PlatformManageObject.errorService;
		ErrorService.ErrorReason reason = errorService.getNetworkReason(message);
		
		// Maintenance, end of service and before start get a message followed by an abort; any
		// other reason gets the retry or abort dialog.
		switch(reason) {
		case ErrorService.ErrorReason.Maintenance: {
			// メンテナンスが開始している時
			OpenMessage(MultiLanguageTextManager.TextID.SCATK_SB_Error05_Maintenance, isReplay);
		}break;
		case ErrorService.ErrorReason.EndService: {
			// 配信中止している時
			OpenMessage(MultiLanguageTextManager.TextID.SCATK_SB_Error06_EndService, isReplay);
		}break;
		case ErrorService.ErrorReason.BeforeStart: {
			// 配信前の時
			OpenMessage(MultiLanguageTextManager.TextID.SCATK_SB_Error04_BeforeStart, isReplay);
		}break;
		default:
			OpenGeneralErrorDialog(isReplay);
			break;
		}
	}

	/// <summary>
	/// Polled by the UPLOAD case of _UploadData's wait loop.
	/// </summary>
	public void OnSendRankingError(MisaRel.NetworkMessage message) {
		_lastRankingEvent._result = RankingEvent.Result.FAILURE;
		_lastRankingEvent._reason = message;
	}

	/// <summary>
	/// Setting SUCCEED lets the wait loop move to SUCCEED on its next frame.
	/// </summary>
	public void OnSendRankingSucceed(bool newrecord) {
		_lastRankingEvent._result = RankingEvent.Result.SUCCEED;
		_lastRankingEvent.isNewRecord = newrecord;
	}



    /// ウエイティング
	private UI.LoadingIcon _waitingIcon;
	
	/// <summary>
	/// The icon exists only when ModeManager supplied a LoadingIcon prefab, so both helpers do
	/// nothing without one.
	/// </summary>
	private void ShowIcon() {
		if(_waitingIcon != null) {
			_waitingIcon.Show();
		}
	}
	
	private void HideIcon() {
		if(_waitingIcon != null) {
			_waitingIcon.Hidden();
		}
	}
}
