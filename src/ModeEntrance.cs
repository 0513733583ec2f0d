/*
 * Loads the current user's save data and then the replay pack, and handles missing or damaged
 * files, before handing over to the title or engage mode. _Initialize runs a loop over the shared
 * _phase field. Each phase either runs a helper coroutine or waits a frame while profile load
 * callbacks and dialog closures change _phase. Load callbacks record their outcome in
 * _lastSaveEvent, which the helper coroutines poll once per frame. The user can sign out at any
 * point, so most steps check _isSignedOut and fall through to END, and _Terminate detaches the
 * callbacks and creates the next mode.
 */
using System.Collections;
using GaltaRio;

public class ModeEntrance : UI.ModeDLBase
{
    public ModeEntrance()
    {
        this._lastSaveEvent = default(ModeEntrance.SaveEvent);
        this._lastSaveEvent.Reset();
    }

    /// <summary>
    /// Every handler added here is removed in _Terminate. Save and replay loads share OnLoadError,
    /// OnLoaded and OnLoadCanceled, so the polling coroutines tell the two apart by _phase. For
    /// each error event the recording handler is added before the dialog handler. On a replay
    /// FileNotFound, OnLoadError therefore sets FAILURE first and OnReplayLoadErrorDialog then
    /// overwrites it with SUCCEED.
    /// </summary>
    protected override IEnumerator _Initialize()
    {
        UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
        prof.OnLoadError += OnLoadError;
        prof.OnLoadError += OnLoadErrorDialog;
        prof.OnLoaded += OnLoaded;
        prof.OnLoadCanceled += OnLoadCanceled;
        prof.OnReplayLoadError += OnLoadError;
        prof.OnReplayLoadError += OnReplayLoadErrorDialog;
        prof.OnReplayLoaded += OnLoaded;
        prof.OnReplayLoadCanceled += OnLoadCanceled;
        prof.OnReplayDeserializeError += OnReplayDeserializeError;
        MisaRel.BasePresence presence = prof.Presence;
        if (presence != null)
        {
            presence.ChangePresenceStatus(MisaRel.BasePresence.UserStatus.Idle);
        }
        bool isWorking = true;
        // Phases that wait on callbacks (SAVE_NEWDATA, SAVE_NEWREPLAYDATA, SUCCEED, ERROR) only
        // yield one frame and re-check. The loop is left only through END or a RESTART while
        // signed out.
        while (isWorking)
        {
            switch (this._phase)
            {
                // _phase defaults to INIT, so the first pass clears any earlier load outcome and
                // starts the save-data load. RESTART comes back here to run the whole sequence
                // again.
                case Phase.INIT:
                    this._lastSaveEvent.Reset();
                    this._phase = Phase.LOAD_SAVEDATA;
                continue;

                // Reached after the player picks retry, or after deleted data has been rewritten
                // successfully. It starts over from INIT unless the user has signed out.
                case Phase.RESTART:
                    if (this._isSignedOut)
                    {
                        this._phase = Phase.END;
                        isWorking = false;
                    }
                    else
                    {
                        this._phase = Phase.INIT;
                    }
                continue;

                case Phase.LOAD_SAVEDATA:
                    // The helper leaves _phase at LOAD_REPLAYDATA after a successful load, or at
                    // RESTART, DELETE_SAVEDATA or END, which the next pass dispatches.
                    yield return base.StartCoroutine(this._LoadingSaveData());
                continue;

                case Phase.LOAD_REPLAYDATA:
                    // Once the replay pack is loaded or found absent, the helper leaves _phase at
                    // END. When recovery is needed it leaves RESTART or DELETE_REPLAYDATA instead.
                    yield return base.StartCoroutine(this._LoadingReplayPackData());
                continue;

                case Phase.SAVE_NEWDATA:
                    yield return 0;
                continue;

                case Phase.SAVE_NEWREPLAYDATA:
                    yield return 0;
                continue;

                case Phase.DELETE_SAVEDATA:
                    // After the result dialog closes, _phase is RESTART if the rewrite succeeded
                    // or LOAD_REPLAYDATA if it failed. A failed rewrite therefore still moves on
                    // to the replay pack.
                    yield return base.StartCoroutine(this._DeleteSaveData());
                continue;

                case Phase.DELETE_REPLAYDATA:
                    // A successful rewrite restarts the sequence and a failed one ends it.
                    yield return base.StartCoroutine(this._DeleteReplayPackData());
                continue;

                case Phase.SUCCEED:
                    yield return 0;
                continue;

                case Phase.ERROR:
                    yield return 0;
                continue;

                case Phase.END:
                    isWorking = false;
                continue;
            }
        }
        // The load helpers turn the wait indicator on and can exit without any callback turning it
        // off, so it is cleared here before the mode ends.
        SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
        this.End(false);
        yield break;
    }

    /// <summary>
    /// Waits one frame, requests a game save and detaches every handler added in _Initialize. It
    /// then creates the next mode unless the user signed out. _nextMode stays TITLE unless the
    /// player declined the damaged-data prompt, which selects ENGAGE.
    /// </summary>
    protected override IEnumerator _Terminate()
    {
        yield return 0;
        Singleton<Property>.Instance.MiscData.IsRequestSaveGame = true;
        UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
        prof.OnReplayLoadError -= OnReplayLoadErrorDialog;
        prof.OnReplayLoadError -= OnLoadError;
        prof.OnReplayLoaded -= OnLoaded;
        prof.OnReplayLoadCanceled -= OnLoadCanceled;
        prof.OnReplayDeserializeError -= OnReplayDeserializeError;
        prof.OnLoadError -= OnLoadErrorDialog;
        prof.OnLoadError -= OnLoadError;
        prof.OnLoaded -= OnLoaded;
        prof.OnLoadCanceled -= OnLoadCanceled;
        if (!this._isSignedOut)
        {
            switch (this._nextMode)
            {
                case NextMode.ENGAGE:
                    SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeEngage>(null, null);
                yield break;

                case NextMode.TITLE:
                    break;

                default:
                    yield break;
            }
            SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<UI.ModeTitle>(null, null);
        }
    }

    /// <summary>
    /// Only sets the flag. Running coroutines see it at their next check and move _phase to END.
    /// </summary>
    public override void NotifySignedOut()
    {
        this._isSignedOut = true;
    }

    /// <summary>
    /// Resets the game records with the current tuning parameters before loading. _LoadingSaveData
    /// repeats the same Init after a successful load.
    /// </summary>
    private void InitBeforeLoading()
    {
        GameTuningParam tuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
        SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().Init(tuningParam);
    }

    /// <summary>
    /// Guest players skip loading entirely. When LoadProperty2 returns false, a new save is created
    /// instead, and the loop waits in SAVE_NEWDATA until the child mode's callback sets SUCCEED.
    /// </summary>
    private IEnumerator _LoadingSaveData()
    {
        SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.LoadSaveData);
        // CONTINUE means no load callback has fired yet, and the loop keeps waiting while it stays
        // so.
        _lastSaveEvent._result = SaveEvent.Result.CONTINUE;
        InitBeforeLoading();
        if (_isSignedOut)
        {
            _phase = Phase.END;
        }
        else if (Singleton<Property>.Instance.MiscData.IsGuestPlayer)
        {
            _phase = Phase.END;
        }
        else
        {
            UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
            bool isWorking = prof.LoadProperty2();
            if (!isWorking)
            {
                CreateNewSaveData();
                isWorking = true;
            }
            SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(true);
            // The yield comes first, so each check of _phase and _lastSaveEvent happens one frame
            // after the last and the callbacks get a chance to run in between.
            while (isWorking)
            {
                yield return 0;
                switch (this._phase)
                {
                    // The retry dialog closed with RESTART. Leave the loop and let the code after
                    // it hand RESTART back to _Initialize.
                    case Phase.RESTART:
                        if (_isSignedOut)
                            _phase = Phase.END;
                        isWorking = false;
                    continue;

                    case Phase.LOAD_SAVEDATA:
                    switch (_lastSaveEvent._result)
                    {
                        case SaveEvent.Result.CONTINUE:
                        continue;

                        case SaveEvent.Result.SUCCEED:
                            // Records are reinitialised from the loaded data and the saved options
                            // applied before moving to SUCCEED, which ends the loop on the next
                            // frame.
                            GameTuningParam tuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
                            SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetGameRecords().Init(tuningParam);
                            _InitializeOption();
                            _phase = Phase.SUCCEED;
                        continue;

                        // Without a sign-out, _phase stays LOAD_SAVEDATA here. The error dialog
                        // handler that runs after OnLoadError moves it on: SAVE_NEWDATA for a
                        // missing file, ERROR for other reasons, or DELETE_SAVEDATA or END once
                        // the damaged-data prompt is answered.
                        case SaveEvent.Result.FAILURE:
                            if (_isSignedOut)
                            {
                                _phase = Phase.END;
                                isWorking = false;
                            }
                        continue;

                        // A cancel while still signed in leaves _phase unchanged, so the loop
                        // keeps waiting.
                        case SaveEvent.Result.CANCELED:
                            if (_isSignedOut)
                            {
                                _phase = Phase.END;
                                isWorking = false;
                            }
                        break;
                    }
                    continue;

                    // A new save is being written. The completion callback in CreateNewSaveData
                    // sets SUCCEED directly, so this path does not pass through the options step
                    // of the LOAD_SAVEDATA branch.
                    case Phase.SAVE_NEWDATA:
                    continue;

                    // Set by an accepted damaged-data prompt. The outer loop then runs
                    // _DeleteSaveData.
                    case Phase.DELETE_SAVEDATA:
                        isWorking = false;
                    continue;

                    case Phase.SUCCEED:
                        isWorking = false;
                    continue;

                    // ERROR waits for the retry dialog to set RESTART or END.
                    case Phase.ERROR:
                        if (_isSignedOut)
                        {
                            _phase = Phase.END;
                            isWorking = false;
                        }
                    continue;

                    case Phase.END:
                        isWorking = false;
                    continue;
                }
            }
        }
        SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.LoadSaveData);
        // RESTART is passed back unchanged so _Initialize returns to INIT. SUCCEED becomes
        // LOAD_REPLAYDATA so the replay pack is loaded next.
        if (this._phase == Phase.RESTART)
        {
            if (this._isSignedOut)
                this._phase = Phase.END;
            else
                yield break;
        }
        else if (this._phase == Phase.SUCCEED)
        {
            this._phase = this._isSignedOut ? Phase.END : Phase.LOAD_REPLAYDATA;
        }
        yield break;
    }

    /// <summary>
    /// Uses the same polling scheme as _LoadingSaveData, applied to the replay pack. When
    /// LoadReplayPack returns false, the loop is skipped and the phase goes straight to SUCCEED,
    /// which becomes END below. A missing replay file also counts as success: its FAILURE is
    /// overwritten with SUCCEED, so the next poll sets SUCCEED and the loop finishes.
    /// </summary>
    private IEnumerator _LoadingReplayPackData()
    {
        SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.LoadReplayData);
        _lastSaveEvent._result = SaveEvent.Result.CONTINUE;
        GameTuningParam tuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
        UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
        // Replay storage is initialised before the sign-out check, so it is reset even when
        // loading is skipped.
        prof.saveReplay.Init(tuningParam);
        if (_isSignedOut)
        {
            _phase = Phase.END;
        }
        else
        {
            bool isWorking = prof.LoadReplayPack();
            if (!isWorking)
            {
                _phase = Phase.SUCCEED;
            }
            SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(true);
            while (isWorking)
            {
                yield return 0;
                switch (this._phase)
                {
                    case Phase.RESTART:
                        if (_isSignedOut)
                            _phase = Phase.END;
                        isWorking = false;
                    continue;

                    case Phase.LOAD_REPLAYDATA:
                    // As with save data, FAILURE or CANCELED while signed in leaves the phase for
                    // the replay error dialog handler, or the player's answer, to change.
                    switch (_lastSaveEvent._result)
                    {
                        case SaveEvent.Result.CONTINUE:
                        continue;

                        case SaveEvent.Result.SUCCEED:
                            _phase = Phase.SUCCEED;
                        continue;

                        case SaveEvent.Result.FAILURE:
                            if (_isSignedOut)
                            {
                                _phase = Phase.END;
                                isWorking = false;
                            }
                        continue;

                        case SaveEvent.Result.CANCELED:
                            if (_isSignedOut)
                            {
                                _phase = Phase.END;
                                isWorking = false;
                            }
                        break;
                    }
                    continue;

                    case Phase.SAVE_NEWREPLAYDATA:
                        isWorking = false;
                    continue;

                    case Phase.DELETE_REPLAYDATA:
                        isWorking = false;
                    continue;

                    case Phase.SUCCEED:
                        isWorking = false;
                    continue;

                    case Phase.ERROR:
                        if (_isSignedOut)
                        {
                            _phase = Phase.END;
                            isWorking = false;
                        }
                    continue;

                    case Phase.END:
                        isWorking = false;
                    continue;
                }
            }
        }
        SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.LoadReplayData);
        if (this._phase == Phase.RESTART)
        {
            if (this._isSignedOut)
                this._phase = Phase.END;
            else
                yield break;
        }
        else if (this._phase == Phase.SUCCEED)
        {
            // Replay loading is the last step, so success ends the sequence.
            this._phase = Phase.END;
        }
        yield break;
    }

    /// <summary>
    /// Runs ModeSaveData with the delete flag set and the replay save request cleared. When
    /// ModeSaveData finishes, its callback reads SaveModeResult and shows a message whose closing
    /// sets _phase. Signing out while waiting ends the wait with END.
    /// </summary>
    private IEnumerator _DeleteSaveData()
    {
        yield return 0;
        if (_isSignedOut)
        {
            _phase = Phase.END;
        }
        else
        {
            Singleton<Property>.Instance.MiscData.IsRequestSaveGame = true;
            Singleton<Property>.Instance.MiscData.IsNeedDeleteSaveData = true;
            UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
            if (prof != null)
            {
                prof.saveReplay.IsRequestSave = false;
            }
            bool isWorking = true;
            this.CreateChildMode<ModeSaveData>(delegate (ModeSaveData iMode)
            {
                Phase nextPhase = Phase.RESTART;
                UI.PCE2DialogParam param = new UI.PCE2DialogParam();
                string txt = string.Empty;
                if (Singleton<Property>.Instance.MiscData.SaveModeResult == Property.MiscParamData.SaveResult.SUCCEED)
                {
                    txt = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Common_Error04_DamageDelete", new string[0]);
                    nextPhase = Phase.RESTART;
                }
                else
                {
                    txt = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Common_Error12_FailLMake", new string[0]);
                    nextPhase = Phase.LOAD_REPLAYDATA;
                }
                param.LayoutMessage(string.Empty, txt);
                // isWorking is this coroutine's own local, captured by the closure, so closing the
                // dialog is what releases the wait loop below.
                param.OnDestroyEvent = delegate (int iIndex)
                {
                    this._phase = nextPhase;
                    isWorking = false;
                };
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
            });
            while (isWorking)
            {
                if (this._isSignedOut)
                {
                    isWorking = false;
                    this._phase = Phase.END;
                }
                else
                {
                    yield return 0;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors _DeleteSaveData for the replay pack: the game save request is cleared and the replay
    /// save request set before ModeSaveData runs.
    /// </summary>
    private IEnumerator _DeleteReplayPackData()
    {
        yield return 0;
        if (_isSignedOut)
        {
            _phase = Phase.END;
        }
        else
        {
            Singleton<Property>.Instance.MiscData.IsRequestSaveGame = false;
            Singleton<Property>.Instance.MiscData.IsNeedDeleteSaveData = true;
            UserInfo.UserProfile prof = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile;
            if (prof != null)
            {
                prof.saveReplay.IsRequestSave = true;
            }
            bool isWorking = true;
            this.CreateChildMode<ModeSaveData>(delegate (ModeSaveData iMode)
            {
                Phase nextPhase = Phase.RESTART;
                UI.PCE2DialogParam param = new UI.PCE2DialogParam();
                string txt = string.Empty;
                if (Singleton<Property>.Instance.MiscData.SaveModeResult == Property.MiscParamData.SaveResult.SUCCEED)
                {
                    txt = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Common_Error04_DamageDeleteRP", new string[0]);
                    nextPhase = Phase.RESTART;
                }
                else
                {
                    txt = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Common_Error12_FailLMakeRP", new string[0]);
                    // Unlike the save-data case, a failed replay rewrite ends the sequence instead
                    // of moving on.
                    nextPhase = Phase.END;
                }
                param.LayoutMessage(string.Empty, txt);
                param.OnDestroyEvent = delegate (int iIndex)
                {
                    this._phase = nextPhase;
                    isWorking = false;
                };
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
            });
            while (isWorking)
            {
                if (this._isSignedOut)
                {
                    isWorking = false;
                    _phase = Phase.END;
                }
                else
                {
                    yield return 0;
                }
            }
        }
    }

    /// <summary>
    /// Called when no save exists, either because LoadProperty2 returned false or because loading
    /// reported FileNotFound. SAVE_NEWDATA keeps the polling loop waiting while ModeSaveData writes
    /// a save flagged as new with no deletion, and its completion callback sets SUCCEED.
    /// </summary>
    private void CreateNewSaveData()
    {
        if (_isSignedOut)
        {
            _phase = Phase.END;
        }
        else
        {
            _phase = Phase.SAVE_NEWDATA;
            Singleton<Property>.Instance.MiscData.IsRequestSaveGame = true;
            Singleton<Property>.Instance.MiscData.IsNewData = true;
            Singleton<Property>.Instance.MiscData.IsNeedDeleteSaveData = false;
            this.CreateChildMode<ModeSaveData>(delegate (ModeSaveData iMode)
            {
                _phase = Phase.SUCCEED;
            });
        }
    }

    /// <summary>
    /// Shows the dialog before returning, and callers attach OnDestroyEvent to the returned param.
    /// Callers treat index 0 as accepting. initSelect 0 pre-selects it for the save-data retry, and
    /// 1 pre-selects the other choice for the replay retry and the damaged-data prompts.
    /// </summary>
    private UI.PCE2DialogParam OpenYesNoDialog(MultiLanguageTextManager.TextID textId, int initSelect)
    {
        UI.PCE2DialogParam param = new UI.PCE2DialogParam();
        param.LayoutYesNoSelectMessage(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(textId, new string[0]), false, 1);
        param.InitSelectIndex = initSelect;
        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
        return param;
    }

    /// <summary>
    /// Runs after OnLoadError for the same event, so _lastSaveEvent already holds FAILURE. A
    /// missing file starts a new save and a broken file asks about deleting it. Any other reason
    /// sets ERROR and offers a retry: index 0 sets RESTART and any other index sets END.
    /// </summary>
    public void OnLoadErrorDialog(FileMessage reason)
    {
        SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
        ErrorService errorService = PlatformManageObject.errorService;
        ErrorService.ErrorReason fileReason = errorService.getFileReason(reason);
        switch (fileReason)
        {
            case ErrorService.ErrorReason.FileNotFound:
            CreateNewSaveData();
            break;

            case ErrorService.ErrorReason.FileBroken:
            ExecSaveDataCrashed();
            break;

            default:
            {
                _phase = Phase.ERROR;
                MultiLanguageTextManager.TextID textId = MultiLanguageTextManager.TextID.Common_Error11_FailLoad;
                UI.PCE2DialogParam param = OpenYesNoDialog(textId, 0);
                param.OnDestroyEvent = delegate (int iSelectIndex)
                {
                    if (iSelectIndex == 0)
                    {
                        _phase = Phase.RESTART;
                    }
                    else
                    {
                        _phase = Phase.END;
                    }
                };
                break;
            }
        }
    }

    /// <summary>
    /// Branches like OnLoadErrorDialog, but for the replay pack a missing file counts as a
    /// successful empty load: FAILURE is overwritten with SUCCEED. The retry prompt here
    /// pre-selects index 1.
    /// </summary>
    public void OnReplayLoadErrorDialog(FileMessage reason)
    {
        SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
        ErrorService errorService = PlatformManageObject.errorService;
        ErrorService.ErrorReason fileReason = errorService.getFileReason(reason);
        switch (fileReason)
        {
            case ErrorService.ErrorReason.FileNotFound:
            _lastSaveEvent._result = SaveEvent.Result.SUCCEED;
            break;

            case ErrorService.ErrorReason.FileBroken:
            ExecSaveDataCrashed();
            break;

            default:
            {
                _phase = Phase.ERROR;
                MultiLanguageTextManager.TextID textId = MultiLanguageTextManager.TextID.Common_Error11_FailLoadRP;
                UI.PCE2DialogParam param = OpenYesNoDialog(textId, 1);
                param.OnDestroyEvent = delegate (int iSelectIndex)
                {
                    if (iSelectIndex == 0)
                    {
                        _phase = Phase.RESTART;
                    }
                    else
                    {
                        _phase = Phase.END;
                    }
                };
                break;
            }
        }
    }

    /// <summary>
    /// Shared by the save and replay error events. It records FAILURE and the reason, and the
    /// dialog handler that runs next decides what happens.
    /// </summary>
    public void OnLoadError(FileMessage reason)
    {
        SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
        _lastSaveEvent._result = SaveEvent.Result.FAILURE;
        _lastSaveEvent._reason = reason;
    }

    /// <summary>
    /// Shared by both loads. Whether the save or the replay step succeeded depends on the phase the
    /// polling loop is in.
    /// </summary>
    public void OnLoaded(byte[] data)
    {
        SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
        _lastSaveEvent._result = SaveEvent.Result.SUCCEED;
    }

    /// <summary>
    /// A cancel leaves the polling loop waiting unless the user has signed out.
    /// </summary>
    public void OnLoadCanceled()
    {
        SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
        _lastSaveEvent._result = SaveEvent.Result.CANCELED;
    }

    /// <summary>
    /// Marks the load as failed and goes straight to the damaged-data prompt. ExecSaveDataCrashed
    /// picks the replay texts and DELETE_REPLAYDATA whenever _phase is anything other than
    /// LOAD_SAVEDATA.
    /// </summary>
    public void OnReplayDeserializeError()
    {
        SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
        _lastSaveEvent._result = SaveEvent.Result.FAILURE;
        ExecSaveDataCrashed();
    }

    /// <summary>
    /// Decides between the save and replay variants from _phase at call time. It captures that
    /// choice, so the closure uses it even if _phase changes before the dialog closes. Accepting
    /// (index 0) selects the matching delete phase; declining ends the sequence with ENGAGE as the
    /// next mode.
    /// </summary>
    private void ExecSaveDataCrashed()
    {
        SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
        bool isSaveData = this._phase == Phase.LOAD_SAVEDATA;
        MultiLanguageTextManager.TextID textId = isSaveData ? 
            MultiLanguageTextManager.TextID.Common_Error03_DamageD : 
            MultiLanguageTextManager.TextID.Common_Error03_DamageDRP;
        UI.PCE2DialogParam param = OpenYesNoDialog(textId, 1);
        param.OnDestroyEvent = delegate (int iSelectIndex)
        {
            if (iSelectIndex == 0)
            {
                _phase = (isSaveData ? Phase.DELETE_SAVEDATA : Phase.DELETE_REPLAYDATA);
            }
            else
            {
                _nextMode = NextMode.ENGAGE;
                _phase = Phase.END;
            }
        };
    }

    /// <summary>
    /// Applies the option records that were just loaded: key mapping, vibration, brightness and
    /// volumes.
    /// </summary>
    private void _InitializeOption()
    {
        OptionRecords saveProperty = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();
        if (saveProperty.KeyInputTypeOption.InputTypeA)
        {
            Pce2Input.MapKey_PlayerInput_TypeA();
        }
        else
        {
            Pce2Input.MapKey_PlayerInput_TypeB();
        }
        SingletonMonoBehaviour<Framework>.Instance.GetControllerManager().SetEnableVibration(saveProperty.SettingsOption.Vibration);
        // Gamma is divided by 31, so a stored 31 gives a rate of 1.0 and 15 gives about 0.48.
        PostEffect.BrightnessAdjustRate = saveProperty.SettingsOption.Gamma / 31f;
        SoundManager soundManager = SingletonMonoBehaviour<SoundManager>.Instance;
        // Each stored volume level is used as an index into its table, so it must lie within that
        // table's bounds or the lookup throws.
        soundManager.AllSEVolume = UI.VolumeTable.SETable[saveProperty.AudioOption.SEVolume];
        soundManager.AllBGMVolume = UI.VolumeTable.BGMTable[saveProperty.AudioOption.MusicVolume];
        soundManager.GhostEatVolume = UI.VolumeTable.EatGhostTable[saveProperty.AudioOption.EatGhostVolume];
        soundManager.WakaVolume = UI.VolumeTable.WakaTable[saveProperty.AudioOption.EatCookieVolume];
        soundManager.IjikeVolume = UI.VolumeTable.IjikeTable[saveProperty.AudioOption.EscapeGhostVolume];
    }

    /// <summary>
    /// Written by the load callbacks and read by the polling loops in the load coroutines.
    /// </summary>
    private SaveEvent _lastSaveEvent;
    /// <summary>
    /// Shared state machine, changed by _Initialize, the coroutines, the load callbacks and the
    /// dialog closures.
    /// </summary>
    private Phase _phase;
    /// <summary>
    /// Defaults to TITLE. Only a declined damaged-data prompt sets ENGAGE.
    /// </summary>
    private NextMode _nextMode;
    /// <summary>
    /// Set only by NotifySignedOut and never cleared in this class. Many steps check it and move to
    /// END.
    /// </summary>
    private bool _isSignedOut;
    private enum NextMode
    {
        TITLE,
        ENGAGE
    }

    /// <summary>
    /// INIT is the zero value, so a new instance starts there.
    /// </summary>
    private enum Phase
    {
        INIT,
        RESTART,
        LOAD_SAVEDATA,
        LOAD_REPLAYDATA,
        SAVE_NEWDATA,
        SAVE_NEWREPLAYDATA,
        DELETE_SAVEDATA,
        DELETE_REPLAYDATA,
        SUCCEED,
        ERROR,
        END
    }

    private struct SaveEvent
    {
        public void Reset()
        {
            _result = SaveEvent.Result.CONTINUE;
            _reason = null;
        }
        public SaveEvent.Result _result;
        public FileMessage _reason;
        /// <summary>
        /// CONTINUE is the zero value, so a default SaveEvent already reads as having no result
        /// yet.
        /// </summary>
        public enum Result
        {
            CONTINUE,
            SUCCEED,
            FAILURE,
            CANCELED
        }
    }
}
