/*
 * Runs a per-frame state machine that saves the game data and then the replay data of the current
 * user profile, with a saving icon and error dialogs. _Initialize subscribes to the profile's save
 * events and then loops on _phase, handing each save or delete phase to a sub-coroutine that
 * leaves _phase at the next step. The profile's event handlers write _lastSaveEvent, while dialog
 * callbacks and NotifySignedOut write _phase and _isSignedOut; the save loops poll these fields
 * every frame. A retry sets a RESTART phase, which sends control back through _Initialize to run
 * the same save again. _Terminate removes the handlers and raises the SaveEnd event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using GaltaRio;
using UserInfo;
using UI;

/// <summary>
/// セーブデータのロード処理
/// </summary>
public class ModeSaveData : ModeDLBase
{
    #region private
    /// <summary>
    /// フェイズ
    /// </summary>
    private enum Phase
    {
        /// <summary>
        /// INIT picks the first step. The RESTART values are set by the error dialog and lead back
        /// to a save or delete phase. DELETE moves on to SAVE, and SAVE moves on to SUCCEED, which
        /// ends at END.
        /// </summary>
        INIT = 0,
        WAIT_GUEAT_WARN,
        RESTART_SAVE_DATA,
        RESTART_SAVE_REPLAY,
        RESTART_DELETE_DATA,
        RESTART_DELETE_REPLAY,
        DELETE_DATA,
        DELETE_REPLAY,
        SAVE_DATA,
        SAVE_REPLAY,
        SUCCEED,
        ERROR,
        END,
    };

    /// <summary>
    /// Holds the latest outcome reported by the profile's save events. It is reset to CONTINUE
    /// before each attempt so the polling loops can tell "still running" from a finished result.
    /// </summary>
    private struct SaveEvent
    {
        public enum Result
        {
            CONTINUE = 0,
            SUCCEED,
            FAILURE,
            CANCELED,
        }

        public Result _result;
        /// <summary>
        /// The file reason from the last error event; it stays null after a success or a cancel.
        /// </summary>
        public FileMessage _reason;

        public void Reset()
        {
            _result = Result.CONTINUE;
            _reason = null;
        }
    }

    private SaveEvent _lastSaveEvent;
    private Phase _phase;

    /// <summary>
    /// Created only when ModeManager supplies a SavingIcon prefab, so each use of it checks for
    /// null.
    /// </summary>
    private LoadingIcon _savingIcon;

    /// <summary>
    /// Set by NotifySignedOut at any time. The save loops check it each frame and jump to END
    /// instead of waiting on or retrying a save.
    /// </summary>
    private bool _isSignedOut = false;
    #endregion // private

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ModeSaveData()
    {
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    override protected System.Collections.IEnumerator
        _Initialize()
    {
        // NONE marks the result as not yet decided, so EndSave can tell whether a dialog already
        // chose NO_SAVE.
        Singleton<Property>.Instance.MiscData.SaveModeResult =
            Property.MiscParamData.SaveResult.NONE;

        UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
        {
            // Handlers on one event run in the order they were added. So OnSaveErrorFunc and
            // OnSaveCanceledFunc record the result before the dialog handler shows its dialog and
            // can change _phase.
            prof.OnSaveError += OnSaveErrorFunc;
            prof.OnSaveError += OnSaveErrorDialogFunc;

            prof.OnSaved += OnSavedFunc;
            
            prof.OnSaveCanceled += OnSaveCanceledFunc;
            prof.OnSaveCanceled += OnSaveCancelDialogFunc;

            prof.OnReplaySaveError += OnSaveErrorFunc;
            prof.OnReplaySaveError += OnReplaySaveErrorDialogFunc;

            // Data and replay saves share the same success and failure handlers, because only one
            // save runs at a time.
            prof.OnReplaySaved += OnSavedFunc;

            prof.OnReplaySaveCanceled += OnSaveCanceledFunc;
            prof.OnReplaySaveCanceled += OnSaveCancelDialogFunc;
        }

        if (SingletonMonoBehaviour<ModeManager>.Instance.SavingIcon != null)
        {
            _savingIcon = GameObject.Instantiate(SingletonMonoBehaviour<ModeManager>.Instance.SavingIcon);
            _savingIcon.Initialize();
            // The false argument keeps the icon's local layout when it is placed under the UI
            // canvas.
            _savingIcon.transform.SetParent(SingletonMonoBehaviour<CanvasManager>.Instance.FindCanvas(PCE2Canvas.CanvasType.UI).transform, false);
        }

        // Each pass handles one phase. Phases that wait yield a frame, and phases that do work run
        // a sub-coroutine to completion before the next pass reads _phase again.
        bool isWorking = true;
        while (isWorking)
        {
            switch (_phase)
            {                
                case Phase.INIT:
                {
                    _lastSaveEvent.Reset();
                    
                    // With no pending game-data request, the save goes straight to the replay
                    // branch. IsNeedDeleteSaveData sends either branch through its DELETE step
                    // first.
                    if (Singleton<Property>.Instance.MiscData.IsRequestSaveGame)
                    {
                        _phase = (Singleton<Property>.Instance.MiscData.IsNeedDeleteSaveData == true)
                            ? Phase.DELETE_DATA
                            : Phase.SAVE_DATA;
                    }
                    else
                    {
                        _phase = (Singleton<Property>.Instance.MiscData.IsNeedDeleteSaveData == true)
                           ? Phase.DELETE_REPLAY
                           : Phase.SAVE_REPLAY;
                    }

                    // A guest player replaces the phase chosen above: nothing is saved, and the
                    // message dialog ends the mode as SUCCEED once it closes.
                    if (Singleton<Property>.Instance.MiscData.IsGuestPlayer)
                    {
                        PCE2DialogParam param = new PCE2DialogParam();

                        string message = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(
    "Common_Error08_NoSignIn_XB1");

                        param.LayoutMessage(null, message);
                        param.OnDestroyEvent = delegate (int iSelectIndex)
                        {
                            Singleton<Property>.Instance.MiscData.SaveModeResult =
    Property.MiscParamData.SaveResult.SUCCEED;
                            _phase = Phase.END;
                        };

                        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);

                        // Parked here until the dialog's OnDestroyEvent sets END.
                        _phase = Phase.WAIT_GUEAT_WARN;
                    }

                    break;
                }
                case Phase.WAIT_GUEAT_WARN:
                {
                    // Yields one frame per pass so the loop does not spin while the dialog is
                    // open.
                    yield return 0;
                    break;
                }
                case Phase.RESTART_SAVE_DATA:
                {
                    // Clears the failed attempt's result, so the retried save starts again from
                    // CONTINUE.
                    _lastSaveEvent.Reset();
                    _phase = Phase.SAVE_DATA;

                    break;
                }
                case Phase.RESTART_SAVE_REPLAY:
                {
                    _lastSaveEvent.Reset();
                    _phase = Phase.SAVE_REPLAY;

                    break;
                }
                case Phase.RESTART_DELETE_DATA:
                {
                    _lastSaveEvent.Reset();
                    // Retries that follow a write, create or broken-data error go through the
                    // delete step, so the flag is raised again before DELETE_DATA runs.
                    Singleton<Property>.Instance.MiscData.IsNeedDeleteSaveData = true;

                    _phase = Phase.DELETE_DATA;

                    break;
                }
                case Phase.RESTART_DELETE_REPLAY:
                {
                    _lastSaveEvent.Reset();
                    Singleton<Property>.Instance.MiscData.IsNeedDeleteSaveData = true;

                    _phase = Phase.DELETE_REPLAY;

                    break;
                }
                case Phase.DELETE_DATA:
                {
                    // The sub-coroutine sets _phase before it finishes, so the next pass goes to
                    // the step it chose.
                    yield return StartCoroutine(_DeletingData());
                    break;
                }
                case Phase.DELETE_REPLAY:
                {
                    yield return StartCoroutine(_DeletingReplay());
                    break;
                }
                case Phase.SAVE_DATA:
                {
                    yield return StartCoroutine(_SavingData());
                    break;
                }
                case Phase.SAVE_REPLAY:
                {
                    yield return StartCoroutine(_SavingReplayData());
                    break;
                }
                // Only END ends the outer loop. The icon's GameObject is destroyed and the field
                // is cleared so no later call reaches the destroyed object.
                case Phase.END:
                {
                    if (_savingIcon != null)
                    {
                        // The whole instantiated icon object is passed to Destroy here.
                        GameObject.Destroy(_savingIcon.gameObject);
                        _savingIcon = null;
                    }

                    isWorking = false;
                    break;
                }
                // Phases with no branch of their own, such as SUCCEED and ERROR, only wait a frame
                // here.
                default:   
                {
                    yield return 0;
                    break;
                }
            }
        }

        End(false);
        yield break;
    }

    /// <summary>
    /// 終了待機処理
    /// </summary>
    override protected System.Collections.IEnumerator
        _Terminate()
    {
        // Waits one frame before the handlers are removed.
        yield return 0;

        UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
        {
            // Removes every handler added in _Initialize. Missing one would leave this mode
            // reacting to the profile's later saves.
            prof.OnSaveError -= OnSaveErrorDialogFunc;
            prof.OnSaveError -= OnSaveErrorFunc;

            prof.OnSaved -= OnSavedFunc;

            prof.OnSaveCanceled -= OnSaveCancelDialogFunc;
            prof.OnSaveCanceled -= OnSaveCanceledFunc;

            prof.OnReplaySaveError -= OnReplaySaveErrorDialogFunc;
            prof.OnReplaySaveError -= OnSaveErrorFunc;

            prof.OnReplaySaved -= OnSavedFunc;

            prof.OnReplaySaveCanceled -= OnSaveCancelDialogFunc;
            prof.OnReplaySaveCanceled -= OnSaveCanceledFunc;
        }

        // Resets the shared flags for the next use of this mode: the data counts as no longer new,
        // and the game-data request is raised again.
        Singleton<Property>.Instance.MiscData.IsNewData = false;
        Singleton<Property>.Instance.MiscData.IsRequestSaveGame = true;

        ModeManager.SEventParam eventParam = new ModeManager.SEventParam();
        eventParam.type = ModeManager.EventType.SaveEnd;
        SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref eventParam);
    }

    /// <summary>
    /// サインアウトが通知されたとき呼ばれる
    /// </summary>
    public override void NotifySignedOut()
    {
        // Only records the sign-out; the running loops act on it at their next check.
        _isSignedOut = true;
    }

    /// <summary>
    /// データ削除
    /// </summary>
    private System.Collections.IEnumerator _DeletingData()
    {
        // Yields one frame and then moves to SAVE_DATA.
        yield return 0;

        _phase = Phase.SAVE_DATA;
    }
    
    /// <summary>
    /// リプレイデータ削除
    /// </summary>
    private System.Collections.IEnumerator _DeletingReplay()
    {
        yield return 0;
        
        _phase = Phase.SAVE_REPLAY;
    }

    #region deletePhase
    // 削除
    private void OnFileDelete(bool result)
    {
        // Turns a boolean delete outcome into the same SaveEvent result that the polling loops
        // read.
        _lastSaveEvent._result = result ? SaveEvent.Result.SUCCEED : SaveEvent.Result.FAILURE;
    }
    #endregion

    /// <summary>
    /// データセーブ
    /// </summary>
    private System.Collections.IEnumerator _SavingData()
    {
        // The SaveSaveData state is opened here and closed on every path before the method ends,
        // including restarts.
        SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(
            GameVersionDisplay.State.SaveSaveData);

        // セーブアイコン起動
        ShowIcon();

        #region join event
        // A sign-out before the save starts skips the save entirely and ends the mode.
        if (_isSignedOut)
        {
            _phase = Phase.END;
        }
        else
        {
            // With no game-data request, the save counts as SUCCEED, and the code below may still
            // go on to the replay save.
            if (Singleton<Property>.Instance.MiscData.IsRequestSaveGame)
            {
                yield return 0;

                _lastSaveEvent._result = SaveEvent.Result.CONTINUE;

                {
                    UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
                    // Starts the profile save. The loop below polls _lastSaveEvent, set by the
                    // save handlers, and _phase, set by the dialog callbacks or a sign-out.
                    prof.SaveProperty2();

                    bool isWorking = true;
                    while (isWorking)
                    {
                        // Yields before each check, so a result reported during this frame is read
                        // on the next one.
                        yield return null;

                        switch (_phase)
                        {
                            // The dialog chose retry. The loop ends and leaves the RESTART phase
                            // for _Initialize, unless a sign-out turns it into END.
                            case Phase.RESTART_SAVE_DATA:
                            case Phase.RESTART_DELETE_DATA:
                            {
                                if (_isSignedOut)
                                {
                                    _phase = Phase.END;
                                }
                                isWorking = false;

                                break;
                            }
                            case Phase.SAVE_DATA:
                            {
                                // CONTINUE keeps waiting. A FAILURE or CANCELED result also keeps
                                // waiting, unless signed out, because the error dialog decides the
                                // next phase.
                                switch (_lastSaveEvent._result)
                                {
                                    case SaveEvent.Result.CONTINUE:
                                    {
                                        break;
                                    }
                                    case SaveEvent.Result.SUCCEED:
                                    {
                                        Debug.Log("SaveData saving succeed");
                                        _phase = Phase.SUCCEED;

                                        break;
                                    }
                                    case SaveEvent.Result.FAILURE:
                                    {
                                        Debug.Log("SaveData saving failure");

                                        if (_isSignedOut)
                                        {
                                            _phase = Phase.END;
                                            isWorking = false;
                                        }

                                        break;
                                    }
                                    case SaveEvent.Result.CANCELED:
                                    {
                                        Debug.Log("SaveData saving canceled");

                                        if (_isSignedOut)
                                        {
                                            _phase = Phase.END;
                                            isWorking = false;
                                        }

                                        break;
                                    }
                                }

                                break;
                            }
                            // SUCCEED may come from a successful save or from the dialog's "don't
                            // save" choice.
                            case Phase.SUCCEED:
                            {
                                isWorking = false;

                                break;
                            }
                            case Phase.ERROR:
                            {
                                break;
                            }
                            case Phase.END:
                            {
                                isWorking = false;

                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                _phase = Phase.SUCCEED;
            }
        }
        #endregion // join event

        // Hides the icon and closes the display state before either the restart exit or the
        // success path.
        HideIcon();
        
        SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(
            GameVersionDisplay.State.SaveSaveData);

        // Raised again whatever the outcome, so the next run of this mode will request a game-data
        // save.
        Singleton<Property>.Instance.MiscData.IsRequestSaveGame = true;

        // A restart returns without calling EndSave, so _Initialize gets to handle the RESTART
        // phase.
        if (_phase == Phase.RESTART_SAVE_DATA || _phase == Phase.RESTART_DELETE_DATA)
        {
            yield break;
        }

        if (_phase == Phase.SUCCEED)
        {
            UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
            // After a successful data save, control moves on to the replay save when the profile
            // has one pending. Otherwise the mode ends.
            if ((prof != null)
             && (prof.saveReplay.IsRequestSave == true))
            {
                _phase = Phase.SAVE_REPLAY;
            }
            else
            {
                EndSave();
            }
        }
    }

    /// <summary>
    /// リプレイセーブ
    /// </summary>
    private System.Collections.IEnumerator _SavingReplayData()
    {
        SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(
            GameVersionDisplay.State.SaveReplayData);

        // セーブアイコン起動
        ShowIcon();

        UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;

        // Used only to log how long a successful replay save took.
        double startTime = Singleton<GlobalTimer>.Instance.GetNowTimeSecDouble();

        #region join event
        // A missing profile or a sign-out ends the mode, just as a sign-out does for the data
        // save.
        if (prof == null
         || _isSignedOut)
        {
            _phase = Phase.END;
        }
        else if (prof.saveReplay.IsRequestSave)
        {
            yield return 0;

            // The request is cleared before the save starts. A retry sets it again, so the next
            // pass through this method sees a pending save.
            prof.saveReplay.IsRequestSave = false;
            _lastSaveEvent._result = SaveEvent.Result.CONTINUE;

            // If SaveReplayPack returns false, the wait loop is skipped and _phase stays
            // SAVE_REPLAY. The outer loop then calls this method again, finds IsRequestSave false,
            // and finishes as SUCCEED.
            bool isWorking = prof.SaveReplayPack();            
            while (isWorking)
            {
                yield return null;

                switch (_phase)
                {
                    case Phase.RESTART_SAVE_REPLAY:
                    case Phase.RESTART_DELETE_REPLAY:
                    {
                        if (_isSignedOut)
                        {
                            _phase = Phase.END;
                        }
                        else
                        {
                            // Sets the request again, so the retried pass starts a new
                            // SaveReplayPack.
                            prof.saveReplay.IsRequestSave = true;
                        }

                        isWorking = false;
                        break;
                    }
                    case Phase.SAVE_REPLAY:
                    {
                        switch (_lastSaveEvent._result)
                        {
                            case SaveEvent.Result.CONTINUE:
                            {
                                break;
                            }
                            case SaveEvent.Result.SUCCEED:
                            {
                                // Logs the elapsed seconds to two decimals; for example, a start
                                // at 10.0 and an end at 12.345 give 2.35sec.
                                Debug.Log(String.Format("ReplayData saving succeed. {0:F2}sec",
                                    Singleton<GlobalTimer>.Instance.GetNowTimeSecDouble() - startTime));
                                _phase = Phase.SUCCEED;

                                break;
                            }
                            case SaveEvent.Result.FAILURE:
                            {
                                Debug.Log("ReplayData saving failure");

                                if (_isSignedOut)
                                {
                                    _phase = Phase.END;
                                    isWorking = false;
                                }

                                break;
                            }
                            case SaveEvent.Result.CANCELED:
                            {
                                Debug.Log("ReplayData saving canceled");

                                if (_isSignedOut)
                                {
                                    _phase = Phase.END;
                                    isWorking = false;
                                }

                                break;
                            }
                        }

                        break;
                    }
                    case Phase.SUCCEED:
                    {
                        isWorking = false;

                        break;
                    }
                    case Phase.ERROR:
                    {
                        break;
                    }
                    case Phase.END:
                    {
                        isWorking = false;

                        break;
                    }
                }
            }
        }
        else
        {
            // No replay is pending, so the mode finishes as a success.
            _phase = Phase.SUCCEED;
        }
        #endregion // join event

        HideIcon();

        SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(
            GameVersionDisplay.State.SaveReplayData);

        // Returns so _Initialize can act on the retry phase.
        if (_phase == Phase.RESTART_SAVE_REPLAY || _phase == Phase.RESTART_DELETE_REPLAY)
        {
            yield break;
        }

        if (_phase == Phase.SUCCEED)
        {
            EndSave();
        }
    }

    /// <summary>
    /// セーブ終了
    /// </summary>
    private void EndSave()
    {
        // Writes SUCCEED only over NONE. A NO_SAVE chosen earlier in the dialog stays as the final
        // result.
        if (Singleton<Property>.Instance.MiscData.SaveModeResult
            == Property.MiscParamData.SaveResult.NONE)
        {
            Singleton<Property>.Instance.MiscData.SaveModeResult
                = Property.MiscParamData.SaveResult.SUCCEED;
        }

        // Sends the outer loop in _Initialize to its cleanup branch.
        _phase = Phase.END;
    }

    /// <summary>
    /// セーブエラーダイアログ表示
    /// </summary>
    public void OnSaveErrorDialogFunc(GaltaRio.FileMessage reason)
    {
        ExecSaveErrorDialog(reason);
    }

    /// <summary>
    /// リプレイセーブエラーダイアログ表示
    /// </summary>
    public void OnReplaySaveErrorDialogFunc(GaltaRio.FileMessage reason)
    {
        ExecSaveErrorDialog(reason);
    }

    /// <summary>
    /// セーブキャンセルダイアログ表示
    /// </summary>
    public void OnSaveCancelDialogFunc()
    {
        // A cancel carries no reason, so it reaches the shared error dialog with a new
        // FileMessage. The dialog then shows whatever message getFileReason maps it to.
        FileMessage reason = new FileMessage();
        ExecSaveErrorDialog(reason);
    }

    /// <summary>
    /// セーブエラー時のダイアログ表示動作
    /// </summary>
    private void ExecSaveErrorDialog(FileMessage reason)
    {
        // Hides the icon while the dialog is up. A retry shows it again when the save coroutine
        // restarts.
        HideIcon();

        ErrorService es = PlatformManageObject.errorService;

        ErrorService.ErrorReason eReason = es.getFileReason(reason);

        // Reads _phase at the moment the event fires. A replay failure is seen in SAVE_REPLAY, so
        // it gets the RP messages and RESTART_*_REPLAY phases.
        bool isSaveData = (_phase == Phase.SAVE_DATA);
        // Sets which button means retry. It is false in only one case: no free space on new data
        // while saving game data, where index 0 means "don't save".
        bool isYesForRetry = true;
        // Every reason other than NoSaveSpace retries through the delete phases.
        bool isNeedDelete = false;

        string message;
        switch (eReason)
        {
            case ErrorService.ErrorReason.NoSaveSpace:
            {
                // Only the new game-data case flips the buttons. A replay save on new data keeps
                // the normal button order.
                if (Singleton<Property>.Instance.MiscData.IsNewData)
                {
                    if (isSaveData)
                    {
                        isYesForRetry = false;
                        message = "Common_Error00_FreeSpace";
                    }
                    else
                    {
                        message = "Common_Error01_FreeSpaceRP";
                    }
                }
                else
                {
                    message = isSaveData
                        ? "Common_Error01_FreeSpace"
                        : "Common_Error01_FreeSpaceRP";
                }
                break;
            }
            case ErrorService.ErrorReason.CreateFailed:
            case ErrorService.ErrorReason.WriteFailed:
            case ErrorService.ErrorReason.DataBroken:
            default:
            {
                isNeedDelete = true;
                message = isSaveData
                    ? "Common_Error05_FailSave"
                    : "Common_Error05_FailSaveRP";
                break;
            }
        }

        PCE2DialogParam param = new PCE2DialogParam();

        string text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(
            message);
        // The message is looked up through the localized key chosen above.
        param.LayoutYesNoSelectMessage(text, false, 1);

        // On new data, index 1 is selected first. Combined with the flipped buttons for no free
        // space, that preselects retry.
        if (Singleton<Property>.Instance.MiscData.IsNewData)
        {
            param.InitSelectIndex = 1;
        }

        param.OnDestroyEvent = new Action<int>(
            delegate (int iSelectIndex)
            {
                // Index 0 with isYesForRetry true means retry. For example, a WriteFailed during
                // SAVE_DATA sets RESTART_DELETE_DATA. Index 0 with isYesForRetry false records
                // NO_SAVE and sets SUCCEED, which the save loop takes as finished.
                if (iSelectIndex == 0)
                {
                    if (isYesForRetry)
                    {
                        // リトライ
                        if (isNeedDelete)
                        {
                            _phase = isSaveData
                                ? Phase.RESTART_DELETE_DATA
                                : Phase.RESTART_DELETE_REPLAY;
                        }
                        else
                        {
                            _phase = isSaveData
                                ? Phase.RESTART_SAVE_DATA
                                : Phase.RESTART_SAVE_REPLAY;
                        }
                    }
                    else
                    {
                        // セーブしない
                        Singleton<Property>.Instance.MiscData.SaveModeResult
                            = Property.MiscParamData.SaveResult.NO_SAVE;
                        _phase = Phase.SUCCEED;
                    }
                }
                else
                {
                    // The mirror of the branch above: any index other than 0 means retry only when
                    // the buttons are flipped.
                    if (!isYesForRetry)
                    {
                        // リトライ
                        if (isNeedDelete)
                        {
                            _phase = isSaveData
                                ? Phase.RESTART_DELETE_DATA
                                : Phase.RESTART_DELETE_REPLAY;
                        }
                        else
                        {
                            _phase = isSaveData
                                ? Phase.RESTART_SAVE_DATA
                                : Phase.RESTART_SAVE_REPLAY;
                        }
                    }
                    else
                    {
                        // セーブしない
                        Singleton<Property>.Instance.MiscData.SaveModeResult
                            = Property.MiscParamData.SaveResult.NO_SAVE;
                        _phase = Phase.SUCCEED;
                    }
                }
            }
        );

        // The polling loop keeps yielding while this dialog is open. Its callback is the only
        // thing that moves _phase off SAVE_DATA or SAVE_REPLAY after a failure or cancel, unless a
        // sign-out comes first.
        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
    }

    /// <summary>
    /// セーブエラー
    /// </summary>
    public void OnSaveErrorFunc(FileMessage reason)
    {
        // Records the failure and its reason. Added before the dialog handler, so it runs first on
        // the same event.
        SaveEvent.Result eventSave = SaveEvent.Result.FAILURE;

        _lastSaveEvent._result = eventSave;
        _lastSaveEvent._reason = reason;

    }

    /// <summary>
    /// 終了
    /// </summary>
    public void OnSavedFunc()
    {
        // Handles both data and replay success. The loop then reads it against the phase that is
        // running.
        _lastSaveEvent._result = SaveEvent.Result.SUCCEED;

    }

    /// <summary>
    /// キャンセル
    /// </summary>
    public void OnSaveCanceledFunc()
    {
        // The loop waits on the dialog shown by the paired cancel handler, and only a sign-out
        // ends it early.
        _lastSaveEvent._result = SaveEvent.Result.CANCELED;

    }

    /// <summary>
    /// セーブアイコン表示
    /// </summary>
    private void ShowIcon()
    {
        // Does nothing when no SavingIcon prefab was available at startup.
        if (_savingIcon != null)
        {
		    _savingIcon.Show();
        }
    }

    /// <summary>
    /// セーブアイコン非表示
    /// </summary>
    private void HideIcon()
    {
        if (_savingIcon != null)
        {
            _savingIcon.Hidden();
        }
    }

    /// <summary>
    /// セーブ成功したか
    /// </summary> 
    public bool IsSuccess
    {
        get
        {
            // True only while the last recorded result is SUCCEED. A NO_SAVE finish, or a guest
            // finish that sets no result, reads false.
            return _lastSaveEvent._result == SaveEvent.Result.SUCCEED;
        }
        private set
        {
        }
    }
}
