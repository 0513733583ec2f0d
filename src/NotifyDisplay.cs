/*
 * Drives the in-game notification layer of the UI canvas: a countdown over the last ten seconds of
 * the timer, start and end banners played through Animators, a fading and blinking retry prompt, a
 * pulsing replay or demo label, a darkening panel after adventure-mode results, and small pop-up
 * texts placed above the position given by controll.PacPosition. The constructor looks up every
 * child object once and applies fonts and localized strings, and SetMapAssetsInternal later
 * restyles those texts per map. Game code starts effects through the Play* and Notify* methods,
 * which mostly just set counters or flags. Update then advances each counter one step per call and
 * forwards Update to the nested notifies. Pause stops everything except the countdown, and the
 * nested NotifyTextBase subclasses all share the static _charaCamera to turn a world position into
 * canvas coordinates.
 */
using UnityEngine;
using UnityEngine.UI;
using PCE2;
using PCE2.Font;
using System;

/// <summary>
/// ゲーム中の通知表示用クラス
/// </summary>
public class NotifyDisplay : IngameGUIDisplay
{
    /// <summary>
    /// Added to the retry text's anchored position on a BossFailed end notify, moving it 50 units
    /// down.
    /// </summary>
    private static readonly Vector2 _bossRetrySlidePosition = Vector2.down * 50f;
    /// <summary>
    /// Length of the retry fade in Update calls: _retryAlphaCounter runs between 0 (alpha 1) and
    /// this value (alpha 0).
    /// </summary>
    private static readonly int _maxRetryAlphaCount = 10;
    /// <summary>
    /// Start value of _retryBlinkCounter, so the blink lasts 21 Update calls as the counter goes
    /// from 20 down to 0.
    /// </summary>
    private static readonly int _maxRetryBlinkCount = 20;
    private static readonly int _blinkInterval = 2;

    /// <summary> 特殊スコア通知 </summary>
    private GetScoreNotify _getScoreNotify;
    /// <summary> ボム整備通知 </summary>
    private BombStockNotify _bombStockNotify;
    /// <summary> 減点通知 </summary>
    private PenaltyNotify _penaltyNotify;
    /// <summary> パワーアップ通知 </summary>
    private PowerupNotify _powerupNotify;
    /// <summary> 1UP通知 </summary>
    private OneUPNotify _oneUPNotify;

    // replay情報表示
    private static readonly float _specialNotifyAddScaleValue = 0.3f;
    /// <summary>
    /// Frames the replay label takes to shrink back after a bass hit: the counter is reset to this
    /// value and the scale falls linearly to normal.
    /// </summary>
    private static readonly int _specialNotifyMaxKickCount = 10;
    private Text _specialNotify;
    /// <summary>
    /// _specialNotifyMaxKickScale is the normal scale plus 0.3 on every axis; both values are
    /// captured in ReplaySetting when the label is looked up.
    /// </summary>
    private Vector3 _specialNotifyMaxKickScale;
    private Vector3 _specialNotifyNormalScale;
    private int _specialNotifyKickCounter = 0;
    private bool _isReplayMode;
    /// <summary>
    /// Set by the end actions of PlayReadyGo and PlayGo; the label only pulses and toggles in
    /// Update when this flag and _isReplayMode are both true.
    /// </summary>
    private bool _isDrawSpecialNotify = false;

    /// <summary> アニメーション用：開始時の通知 </summary>
    private Animator _startNotifyAnimator;
    /// <summary> アニメーション用：終了時の通知 </summary>
    private Animator _endNotifyAnimator;
    /// <summary> アニメーション用：カウントダウン通知 </summary>
    private Animator _countDownNotifyAnimator;

    // レトライ関連
    private Text _retryText;
    private CanvasGroup _retryCanvasGroup;
    /// <summary>
    /// Both retry counters use -1 to mean idle, and Update skips the fade or the blink while they
    /// are negative.
    /// </summary>
    private int _retryAlphaCounter;
    private int _retryBlinkCounter;

    // アドベンチャー用のクリアゲームブラック
    private static readonly float _maxAdventureResultBlackOutAlpha = 0.75f;
    /// <summary>
    /// Frames the adventure result blackout takes to reach full strength;
    /// _maxAdventureResultBlackOutCount starts from this value, and a Clear end notify doubles it,
    /// so a clear darkens over 360 frames instead of 180.
    /// </summary>
    private static readonly int _defaultMaxAdventureResultBlackOutCount = 180;
    private int _maxAdventureResultBlackOutCount;
    private int _adventureResultBlackOutCount;
    private bool _isAdventureResult;
    private bool _isBlackOut;
    private Image _adventureResultBlackPanel;

    /// <summary> 表示開始、終了用のアニメーション再生中か </summary>
    private bool _isPlayingStartNotifyAnimator;
    private bool _isPlayingEndNotifyAnimator;
    /// <summary> カウントダウン通知中か </summary>
    private bool _isCounting;
    /// <summary> 非表示へ移行中か </summary>
    private bool _isCountUp;
    /// <summary> 停止中か </summary>
    private bool _isPause;

    /// <summary> マップに依存するパラメータ </summary>
    private MapDependentSettingParam _mapDependentSettingParam;

    /// <summary>
    /// Replay type for which _specialNotify was last looked up; ReplaySetting compares against it
    /// to skip repeated lookups, and NONE means no label is set up.
    /// </summary>
    private Property.ReplayParamData.ReplayType _replayType;

    /// <summary> プレイヤーのカメラ </summary>
    private static Camera _charaCamera;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public NotifyDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll)
        : base(mono, canvas, controll)
    {
        // The lookups below are used at once, e.g. _countDownNotifyAnimator and _retryText are
        // dereferenced inside this constructor, so these named children must be found when the
        // object is built.
        var fontManager = Singleton<FontManager>.Instance;
        // フォント指定
        Font font = fontManager.GetFont(FontList.PACSTER_t);
        // Canvas pixel size handed to each pop-up notify; NotifyTextBase.PreparePosition
        // multiplies viewport coordinates by it to get canvas offsets.
        Vector2 canvasSize = new Vector2(_canvas.pixelRect.width, _canvas.pixelRect.height);
        // 通知生成
        _getScoreNotify = new GetScoreNotify( () => IsLoadedPrefab, this.FindComponentInObject<RectTransform>("NotifyDisplay", "GetScoreNotify"), canvasSize);
        // The lambdas capture controll, so PacPosition and ShotStock are read on each call;
        // BombStockNotify uses ShotStock to build its "X" count text.
        _bombStockNotify = new BombStockNotify( this.FindComponentInObject<RectTransform>("NotifyDisplay", "UseBombNotify"), canvasSize, () => controll.PacPosition, () => controll.ShotStock);
        _penaltyNotify   = new PenaltyNotify( this.FindComponentInObject<RectTransform>("NotifyDisplay", "PenaltyNotify"), canvasSize, () => controll.PacPosition);
        _powerupNotify   = new PowerupNotify( this.FindComponentInObject<RectTransform>("NotifyDisplay", "PowerupNotify"), canvasSize, () => controll.PacPosition);
        _oneUPNotify     = new OneUPNotify( this.FindComponentInObject<RectTransform>("NotifyDisplay", "1UPNotify"), canvasSize, () => controll.PacPosition);

        // 開始、終了用アニメーション取得
        _startNotifyAnimator = this.FindComponentInObject<Animator>("NotifyDisplay", "StartNotify");
        _endNotifyAnimator = this.FindComponentInObject<Animator>("NotifyDisplay", "EndNotify");
        _countDownNotifyAnimator = this.FindComponentInObject<Animator>("NotifyDisplay", "CountDownNotify");

        // テキスト取得
        Text[] texts = _countDownNotifyAnimator.GetComponentsInChildren<Text>(true);

        // フォント適用
        foreach (var text in texts)
        {
            text.font = font;
            text.RequestCharacters("0123456789", text.fontSize);
        }

        // Set to NONE first so that the ReplaySetting call below treats any active replay type as
        // new and looks up the label.
        _replayType = Property.ReplayParamData.ReplayType.NONE;
        ReplaySetting();
        _specialNotifyKickCounter = 0;
        _isDrawSpecialNotify = false;

        // retry関連
        _retryText = this.FindComponentInObject<Text>("NotifyDisplay", "EndNotify", "Retry");
        _retryText.font = font;
        _retryText.gameObject.SetActive(true);
        _retryText.SetText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Button_Retry));
        _retryText.RequestCharacters(_retryText.text, _retryText.fontSize);
        _retryCanvasGroup = _retryText.GetComponent<CanvasGroup>();
        _retryCanvasGroup.alpha = 0;
        // -1 keeps both retry effects idle until PlayEndNotify or NotifyInGameRetry starts them.
        _retryAlphaCounter = -1;
        _retryBlinkCounter = -1;

        _isPlayingStartNotifyAnimator = false;
        _isPlayingEndNotifyAnimator = false;
        _isCounting = false;
        _isCountUp = false;
        _isPause = false;
        // Stored in a static field so the nested NotifyTextBase classes can reach it; constructing
        // another NotifyDisplay replaces it for all instances.
        _charaCamera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);

        // The Ready and Go strings are each written into both the normal and the Boss variant, so
        // both animation sets show the same localized words.
        string text2 = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_RD_Ready);
        Text text3 = _startNotifyAnimator.transform.FindChild("Ready").GetComponent<Text>();
        text3.font = font;
        text3.text = text2;
        text3.RequestCharacters(text3.text, text3.fontSize);
        text3 = _startNotifyAnimator.transform.FindChild("BossReady").GetComponent<Text>();
        text3.font = font;
        text3.text = text2;
        text3.RequestCharacters(text3.text, text3.fontSize);
        text2 = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_RD_Go);
        text3 = _startNotifyAnimator.transform.FindChild("Go").GetComponent<Text>();
        text3.font = font;
        text3.text = text2;
        text3.RequestCharacters(text3.text, text3.fontSize);
        text3 = _startNotifyAnimator.transform.FindChild("BossGo").GetComponent<Text>();
        text3.font = font;
        text3.text = text2;
        text3.RequestCharacters(text3.text, text3.fontSize);                       
        
        // Finish takes the SCATK clear text, Clear and BossClear share the ADV clear text, and
        // Failed and BossFailed share the failure text.
        text3 = _endNotifyAnimator.transform.FindChild("Finish").GetComponent<Text>();
        text3.font = font;
        text3.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_RS_Clear_SCATK);
        text3.RequestCharacters(text3.text, text3.fontSize);
        text2 = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_RS_Clear_ADV);
        text3 = _endNotifyAnimator.transform.FindChild("Clear").GetComponent<Text>();
        text3.font = font;
        text3.text = text2;
        text3.RequestCharacters(text3.text, text3.fontSize);
        text3 = _endNotifyAnimator.transform.FindChild("BossClear").GetComponent<Text>();
        text3.font = font;
        text3.text = text2;
        text3.RequestCharacters(text3.text, text3.fontSize);
        text2 = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_RS_Failure);
        text3 = _endNotifyAnimator.transform.FindChild("Failed").GetComponent<Text>();
        text3.font = font;
        text3.text = text2;
        text3.RequestCharacters(text3.text, text3.fontSize);
        text3 = _endNotifyAnimator.transform.FindChild("BossFailed").GetComponent<Text>();
        text3.font = font;
        text3.text = text2;
        text3.RequestCharacters(text3.text, text3.fontSize);

        // The black panel is enabled only in PlayEndNotify for adventure mode, and Update rewrites
        // its colour every frame from the blackout counter.
        _adventureResultBlackPanel = this.FindComponentInObject<Image>("AdventureResultBlackPanel");                    
        _maxAdventureResultBlackOutCount = _defaultMaxAdventureResultBlackOutCount;
        _adventureResultBlackOutCount = 0;
        _isAdventureResult = false;
        _isBlackOut = false;

    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update()
    {
        // Called every frame because the replay state can change after construction; it returns
        // early when the replay type is unchanged.
        ReplaySetting();
        // カウントダウン更新
        int restFrame = _controll.NowTimerFrame;
        // Frames are converted at 60 per second, so 300 frames left gives 5.0 seconds.
        float restTime = restFrame / 60.0f;
        bool isBeforeCountdown = restTime > 10.0f;
        // The countdown shows only during the last ten seconds: more than 600 frames left, exactly
        // 0 left, or MayDrawCountdown false all park the animator on CountdownIdle and clear
        // _isCounting.
        if (restFrame == 0 || isBeforeCountdown || !_controll.MayDrawCountdown)
        {
            _countDownNotifyAnimator.Play("CountdownIdle");
            _isCounting = false;
        }
        else
        {
            if (!_isCounting)
            {
                // On the first counting frame the clip starts at the normalized time matching the
                // elapsed countdown, e.g. 5.0 seconds left gives (10 - 5) / 10 = 0.5; _isCounting
                // stops the clip from restarting on later frames.
                _countDownNotifyAnimator.Play("CountdownRun", 0, (10.0f - restTime) / 10.0f);
                _isCounting = true;
            }
            // Each frame then passes 10 - restTime to SetTime, e.g. 2.5 seconds left gives 7.5, so
            // the animation position follows the remaining timer.
            _countDownNotifyAnimator.SetTime(10.0f - restTime);
        }

        // ポーズ中なら終了
        if (_isPause)
        {
            // The countdown above still runs while paused, but everything below stops advancing
            // until Resume: the pop-ups, the retry fade and blink, the replay label and the
            // blackout.
            return;
        }

        // 各通知更新
        _getScoreNotify.Update();
        _bombStockNotify.Update();
        _penaltyNotify.Update();
        _powerupNotify.Update();
        _oneUPNotify.Update();

        // リトライ関連
        if (_retryAlphaCounter >= 0)
        {
            // Alpha is computed before the counter moves, so the value shown lags one frame. While
            // _isCountUp is false the counter falls toward 0 and the prompt fades in; after
            // StopEndNotify sets it, the counter climbs back to 10 and the prompt fades out.
            // Counter 10 gives alpha 0, 5 gives 0.5 and 0 gives 1, and at either limit the counter
            // stays put.
            _retryCanvasGroup.alpha = Mathf.Lerp(1, 0, _retryAlphaCounter / (float)_maxRetryAlphaCount);
            // 上限までカウントアップ 上限なら動かさない
            // ０以下なら動かさない
            _retryAlphaCounter += _isCountUp ? (_retryAlphaCounter < _maxRetryAlphaCount ? 1 : 0) : (_retryAlphaCounter > 0 ? -1 : 0);
        }
        // 終わるまで0を表示
        if (_retryBlinkCounter >= 0)
        {
            // With _blinkInterval 2 the colour changes every 2 frames: counter 20 and 21 give
            // grey, 18 and 19 white, and so on. Frame 0 is forced white so the text always ends
            // white.
            _retryText.color = _retryBlinkCounter == 0 || (_retryBlinkCounter / _blinkInterval % 2 != 0) ? Color.white : Color.grey;
            // Once frame 0 has been drawn the counter reaches -1 and the blink block stops,
            // leaving the text white.
            _retryBlinkCounter--;
        }

        // リプレイ表示
        if (_isReplayMode && _isDrawSpecialNotify)
        {
            // キック情報更新
            if (SingletonMonoBehaviour<SoundManager>.Instance.IsShouldResponseBass())
            {
                // A bass response from SoundManager resets the kick to full; otherwise the counter
                // falls by one per frame until it reaches 0.
                _specialNotifyKickCounter = _specialNotifyMaxKickCount;
            }
            else
            {
                if (_specialNotifyKickCounter > 0)
                {
                    _specialNotifyKickCounter--;
                }
            }
            // Scale is lerped by counter / 10: counter 10 gives the normal scale + 0.3 on each
            // axis, 5 gives + 0.15, and 0 gives the normal scale.
            _specialNotify.rectTransform.localScale = Vector3.Lerp(_specialNotifyNormalScale, _specialNotifyMaxKickScale, _specialNotifyKickCounter / (float)_specialNotifyMaxKickCount);
            var framework = GameFramework.Instance;
            if (framework != null)
            {
                var pac = framework.GetCurrentPacmanChara();
                if (pac != null)
                {
                    var pacstate = pac.CurrState;
                    var gamePhase = framework.GetGamePhase();
                    // The label is hidden while the current character is in one of the three
                    // kSerialEat states or the phase is BOSS_EXIT, and it is shown again once none
                    // of these holds; the activeSelf check means SetActive(false) is only called
                    // on a label that is currently shown.
                    if (_specialNotify.gameObject.activeSelf &&
                        (pacstate == PCE2.PacmanState.kSerialEat2D ||
                         pacstate == PCE2.PacmanState.kSerialEat3D ||
                         pacstate == PCE2.PacmanState.kSerialEat3DSp ||
                         gamePhase == GameFramework.GamePhase.BOSS_EXIT))
                    {
                        _specialNotify.gameObject.SetActive(false);
                    }
                    else if (!(pacstate == PCE2.PacmanState.kSerialEat2D ||
                         pacstate == PCE2.PacmanState.kSerialEat3D ||
                         pacstate == PCE2.PacmanState.kSerialEat3DSp ||
                         gamePhase == GameFramework.GamePhase.BOSS_EXIT))
                    {
                        _specialNotify.gameObject.SetActive(true);
                    }
                }
            }
        }

        // The blackout counter only grows while _isAdventureResult and _isBlackOut are both set,
        // and it stops at the maximum, so the ratio below never goes above 1.
        _adventureResultBlackOutCount = _isAdventureResult && _isBlackOut && _adventureResultBlackOutCount < _maxAdventureResultBlackOutCount ? _adventureResultBlackOutCount + 1 : _adventureResultBlackOutCount;
        float blackOutRatio = _adventureResultBlackOutCount / (float)_maxAdventureResultBlackOutCount;
        // Multiplying Color.black by a float scales all four channels, so RGB stays 0 and only
        // alpha grows: with the default 180 frames, count 90 gives 0.5 * 0.75 = 0.375 alpha, and
        // the full count gives 0.75.
        _adventureResultBlackPanel.color = Color.black * blackOutRatio * _maxAdventureResultBlackOutAlpha;

    }

    public override void OnDestroy()
    {
        // Forwards teardown to the score notify; the four notify classes declared below have no
        // OnDestroy.
        _getScoreNotify.OnDestroy();
    }



    /// <summary>
    /// ポーズ
    /// </summary>
    public void Pause()
    {
        // Only animators flagged as playing are disabled, which freezes them mid-clip. The flags
        // are cleared in the end actions assigned in PlayReadyGo and PlayEndNotify, so a finished
        // banner is left alone.
        if (_isPlayingStartNotifyAnimator)
        {
            _startNotifyAnimator.enabled = false;
        }
        if (_isPlayingEndNotifyAnimator)
        {
            _endNotifyAnimator.enabled = false;
        }
        _isPause = true;
    }

    /// <summary>
    /// ポーズ解除
    /// </summary>
    public void Resume()
    {
        // Mirrors Pause: it re-enables only the animators whose playing flags are still set, so an
        // animator whose end action already ran is not touched.
        if (_isPlayingStartNotifyAnimator)
        {
            _startNotifyAnimator.enabled = true;
        }
        if (_isPlayingEndNotifyAnimator)
        {
            _endNotifyAnimator.enabled = true;
        }
        _isPause = false;
    }

    public override void SetAlphaAllObject(float alpha, bool toEnable)
    {
        // 呼び出されてたとしても何もしない
    }
    
    /// <summary>
    /// レディゴー再生
    /// </summary>
    /// <param name="endCallBack">終了時にコールされるプロパティ</param>
    /// <param name="isShortVer">短縮版を再生するか</param>
    public void PlayReadyGo(Action endCallBack, bool isShortVer)
    {
        // フラグを立て、再生
        _isPlayingStartNotifyAnimator = true;
        // The short and the full clip each have their own AnimationEndNotify behaviour, found by
        // matching behaviourName to the played clip. The action is assigned rather than added, so
        // only the latest callback is kept.
        var animationName = isShortVer ? "StartReadyGoShort" : "StartReadyGo";
        _startNotifyAnimator.Play(animationName);

        // 終了時に通知を送る
        Array.Find(_startNotifyAnimator.GetBehaviours<AnimationEndNotify>(), (v) => v.behaviourName == animationName).action = () =>
        {
            // When this action runs, the start banner counts as finished for Pause and Resume, and
            // the replay label may draw; Update still requires _isReplayMode before using the
            // label.
            _isPlayingStartNotifyAnimator = false;
            _isDrawSpecialNotify = true;
            // コールバック
            endCallBack();
        };
    }

    /// <summary>
    /// レディー再生
    /// </summary>
    public void PlayReady()
    {
        // Plays the boss Ready clip with no end action and without setting
        // _isPlayingStartNotifyAnimator, so Pause does not stop it.
        _startNotifyAnimator.Play("BossStartReady");
    }

    /// <summary>
    /// ゴー再生
    /// </summary>
    public void PlayGo()
    {
        _startNotifyAnimator.Play("BossStartGo");
        var animationName = "BossStartGo";
        // The BossStartGo end action only enables the replay label in replay mode and calls no
        // outer callback; like PlayReady, it leaves the start playing flag unset.
        Array.Find(_startNotifyAnimator.GetBehaviours<AnimationEndNotify>(), (v) => v.behaviourName == animationName).action = () =>
        {
            if (_isReplayMode)
            {
                _isDrawSpecialNotify = true;
            }
        };
    }

    /// <summary>
    /// 終了通知再生
    /// </summary>
    /// <param name="endCallBack">終了時にコールされるプロパティ</param>
    public void PlayEndNotify(Action endCallBack, DisplayGame.Controll.EndType endType)
    {
        // Set before the switch so Pause can stop the end banner; it is cleared by the end action
        // assigned below.
        _isPlayingEndNotifyAnimator = true;

        string animationName = null;
        // タイプによる再生分け
        switch (endType)
        {
            case DisplayGame.Controll.EndType.Clear:
                _isBlackOut = true;
                // Each Clear call doubles the blackout length, e.g. from the default 180 frames to
                // 360.
                _maxAdventureResultBlackOutCount *= 2;
                animationName = "EndNotifyClear";
                _endNotifyAnimator.Play(animationName);
                break;
            case DisplayGame.Controll.EndType.Failed:
                _isBlackOut = true;
                animationName = "EndNotifyFailed";
                _endNotifyAnimator.Play(animationName);
                if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
                {
                    // In adventure mode the retry prompt starts fully transparent at counter 10,
                    // and Update then counts down, fading it in over ten frames.
                    _retryAlphaCounter = _maxRetryAlphaCount;
                }
                break;
            // Finish and BossClear leave _isBlackOut as it was; NotifyEndBossResult can set it
            // separately.
            case DisplayGame.Controll.EndType.Finish:
                animationName = "EndNotifyFinish";
                _endNotifyAnimator.Play(animationName);
                break;
            case DisplayGame.Controll.EndType.BossClear:
                animationName = "EndNotifyBossClear";
                _endNotifyAnimator.Play(animationName);
                break;
            case DisplayGame.Controll.EndType.BossFailed:
                _isBlackOut = true;
                animationName = "EndNotifyBossFailed";
                _endNotifyAnimator.Play(animationName);
                // BossFailed moves the retry text down and starts its fade in any game mode, while
                // Failed does so only in adventure mode.
                _retryText.rectTransform.anchoredPosition += _bossRetrySlidePosition;
                _retryAlphaCounter = _maxRetryAlphaCount;
                break;
        }

        // 終了時に通知を送る
        Array.Find(_endNotifyAnimator.GetBehaviours<AnimationEndNotify>(), (v) => v.behaviourName == animationName).action = () =>
        {
            // Clears the end playing flag so Resume no longer re-enables the animator, then calls
            // endCallBack.
            _isPlayingEndNotifyAnimator = false;
            // コールバック
            endCallBack();
        };

        // さらに演出初期化
        _isAdventureResult = Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE;
        // Blackout only advances in Update when this flag and _isBlackOut are both set; enabling
        // the panel here does not reset the counter.
        if(_isAdventureResult) _adventureResultBlackPanel.enabled = true;

    }

    public void NotifyInGameRetry()
    {
        // Starts the retry blink: Update alternates grey and white for 21 frames and finishes on
        // white.
        _retryBlinkCounter = _maxRetryBlinkCount;
    }

    public void NotifyEndBossResult()
    {
        // Sets the flag that the Finish and BossClear cases of PlayEndNotify leave unset; the
        // blackout still advances only when _isAdventureResult is true.
        _isBlackOut = true;
    }

    /// <summary>
    /// 終了通知強制停止
    /// </summary>
    public void StopEndNotify()
    {
        // Parks the end animator on its idle state and reverses the retry fade, so Update moves
        // _retryAlphaCounter up to 10 and the prompt fades out; _isPlayingEndNotifyAnimator is not
        // cleared here.
        _endNotifyAnimator.Play("EndNotifyIdle");
        _isCountUp = true;
    }

    /// <summary>
    /// ボム残り通知
    /// </summary>
    /// <param name="isAddBomb">ボム補充による通知か</param>
    public void NotifyBombStock(bool isAddBomb)
    {
        // Skipped until character assets are loaded; the bomb icon sprite is supplied by
        // SetCharaAssetsInternal.
        if (IsLoadedCharaAssets)
        {
            _bombStockNotify.NotifyBombStock(isAddBomb);
        }
    }

    /// <summary>
    /// 減点通知
    /// </summary>
    public void NotifyPenalty(int beforeScore, int afterScore)
    {
        // PenaltyNotify ignores the call when beforeScore is 0 or less, or when it equals
        // afterScore.
        _penaltyNotify.NotifyPenalty(beforeScore, afterScore);
    }

    public void NotifyEatEsa(int score, Vector3 position, int count)
    {
        // The map parameters stored by SetMapAssetsInternal go with every score pop-up; before
        // that call the field is still null.
        _getScoreNotify.NotifyEatEsa(score, position, count, _mapDependentSettingParam);
    }

    public void NotifyEatPowerEsa(int score, Vector3 position, int count)
    {
        // エサの通知もする
        _getScoreNotify.NotifyEatEsa(score, position, count, _mapDependentSettingParam);
        // Shows the same score pop-up as NotifyEatEsa and also restarts the powerup text.
        _powerupNotify.NotifyPowerup();
    }

    public void NotifyEatGhost(DisplayGame.Controll.GhostEatType ghostEatType, int score, Vector3 position, int count)
    {
        // NormalEat and SerialEat share one path; any GhostEatType value not listed here shows
        // nothing.
        switch (ghostEatType)
        {
            // 基本的に一緒
            case DisplayGame.Controll.GhostEatType.NormalEat:
            case DisplayGame.Controll.GhostEatType.SerialEat:
                _getScoreNotify.NotifyEatGhost(score, position, count, _mapDependentSettingParam);
                break;
            case DisplayGame.Controll.GhostEatType.AirSerialEat:
                _getScoreNotify.NotifyEatAirGhost(score, position, count, _mapDependentSettingParam);
                break;
            case DisplayGame.Controll.GhostEatType.SpecialAriSerialEat:
                _getScoreNotify.NotifyEatSpecialAirGhost(score, position, count, _mapDependentSettingParam);
                break;
        }
    }

    public void NotifyEatFruit(int score, Vector3 position)
    {
        _getScoreNotify.NotifyEatFruit(score, position, _mapDependentSettingParam);
    }

    public void NotifyGetBonus(int score, Vector3 position)
    {
        _getScoreNotify.NotifyGetBonus(score, position, _mapDependentSettingParam);
    }

    public void Notify1UP()
    {
        _oneUPNotify.NotifyOneUP();
    }

    protected override void SetIsDraw(bool isDraw)
    {
        // 何もしない
    }

    /// <summary>
    /// キャラ依存アセット設定
    /// </summary>
    protected override void SetCharaAssetsInternal(CharaDependentSettingParam def)
    {
        // Gives the bomb notify its icon sprite from the character parameters.
        _bombStockNotify.SetIcon(def.BombIcon);
    }

    /// <summary>
    /// マップ依存アセット設定
    /// </summary>
    protected override void SetMapAssetsInternal(MapDependentSettingParam def)
    {
        // Stored for later score pop-ups, and every start, end, countdown and pop-up text is then
        // restyled the same way: its effects are reset, it takes the base colour of its notify
        // type, and then each effect listed by index in def.TextEffects is applied. At the end the
        // penalty notify takes the score colour pattern instead.
        _mapDependentSettingParam = def;

        // 開始通知
        foreach (var text in _startNotifyAnimator.GetComponentsInChildren<Text>(true))
        {
            TextEffectParams.ResetEffect(text);
            text.color = def.StartAndEndNotifyType.BaseColor;
            foreach (var index in def.StartAndEndNotifyType.TextEffectIndices)
            {
                def.TextEffects[index].SettingEffect(text);
            }
        }

        // 終了通知
        foreach (var text in _endNotifyAnimator.GetComponentsInChildren<Text>(true))
        {
            // リトライは対象外
            if (text.name == "Retry")
            {
                // Retry is skipped, so its colour stays under the blink in Update.
                continue;
            }
            TextEffectParams.ResetEffect(text);
            // Failed and BossFailed take FailedNotifyType, and the other end texts, e.g. Finish,
            // Clear and BossClear, take StartAndEndNotifyType.
            if (text.name == "Failed" || text.name == "BossFailed")
            {
                text.color = def.FailedNotifyType.BaseColor;
                foreach (var index in def.FailedNotifyType.TextEffectIndices)
                {
                    def.TextEffects[index].SettingEffect(text);
                }
            }
            else
            {
                text.color = def.StartAndEndNotifyType.BaseColor;
                foreach (var index in def.StartAndEndNotifyType.TextEffectIndices)
                {
                    def.TextEffects[index].SettingEffect(text);
                }
            }
        }

        // カウントダウン通知
        foreach (var text in _countDownNotifyAnimator.GetComponentsInChildren<Text>(true))
        {
            TextEffectParams.ResetEffect(text);
            text.color = def.CountDownNotifyType.BaseColor;
            foreach (var index in def.CountDownNotifyType.TextEffectIndices)
            {
                def.TextEffects[index].SettingEffect(text);
            }
        }

        // ボム残り通知
        Text notifyText = _bombStockNotify.GetText();
        // The bomb notify text is styled with ShotStockAndEatCounterType rather than a type of its
        // own.
        TextEffectParams.ResetEffect(notifyText);
        notifyText.color = def.ShotStockAndEatCounterType.BaseColor;
        foreach (var index in def.ShotStockAndEatCounterType.TextEffectIndices)
        {
            def.TextEffects[index].SettingEffect(notifyText);
        }

        // パワーアップ通知
        notifyText = _powerupNotify.GetText();
        TextEffectParams.ResetEffect(notifyText);
        notifyText.color = def.PowerupNotifyType.BaseColor;
        foreach (var index in def.PowerupNotifyType.TextEffectIndices)
        {
            def.TextEffects[index].SettingEffect(notifyText);
        }

        // 1UP通知
        notifyText = _oneUPNotify.GetText();
        TextEffectParams.ResetEffect(notifyText);
        notifyText.color = def.OneUPNotifyType.BaseColor;
        foreach (var index in def.OneUPNotifyType.TextEffectIndices)
        {
            def.TextEffects[index].SettingEffect(notifyText);
        }

        // 減点通知
        _penaltyNotify.SetScoreColors(def.EatEsaScoreColorPattern);
    }

    /// <summary>
    /// プレハブ設定
    /// </summary>
    protected override void SetPrefabInternal(InGameUIPrefabsSettingParam def)
    {
        // Only the score notify takes a prefab from the UI prefab settings.
        _getScoreNotify.SetTextPrefab(def.TextPrefab);
    }

    private void ReplaySetting()
    {
        // Reads the shared replay parameters. When replay is off, the label reference is dropped
        // and the cache is reset to NONE, so turning replay back on later runs the lookup again.
        var replayData = Singleton<Property>.Instance.ReplayParam;
        _isReplayMode = replayData.IsReplayMode();
        if(_isReplayMode)
        {
            // 一度やっている場合は特に必要無し
            if(_replayType == replayData.ReplayModeType)
            {
                // Same type as the last lookup, so the label, font and scales are already set.
                return;
            }
            Font font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t);
            // デモか、リプレイか
            switch (replayData.ReplayModeType)
            {
                // The three demo types use the Demo child and the Game_Demo text; every other
                // replay type uses the Replay child.
                case Property.ReplayParamData.ReplayType.ATRACT_DEMO:
                case Property.ReplayParamData.ReplayType.SA_DEMO:
                case Property.ReplayParamData.ReplayType.ADV_DEMO:
                    _specialNotify = this.FindComponentInObject<Text>("NotifyDisplay", "SpecialNotify", "Demo");
                    _specialNotify.font = font;
                    _specialNotify.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_Demo);
                    break;
                default:
                    _specialNotify = this.FindComponentInObject<Text>("NotifyDisplay", "SpecialNotify", "Replay");
                    _specialNotify.font = font;
                    _specialNotify.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_Replay);
                    break;
            }
            _specialNotify.RequestCharacters(_specialNotify.text, _specialNotify.fontSize);
            // The current localScale becomes the rest size and the kick size adds 0.3 on each
            // axis, e.g. (1, 1, 1) gives (1.3, 1.3, 1.3).
            _specialNotifyNormalScale = _specialNotify.rectTransform.localScale;
            _specialNotifyMaxKickScale = _specialNotifyNormalScale + Vector3.one * _specialNotifyAddScaleValue;
            _replayType = replayData.ReplayModeType;
        }
        else
        {
            _specialNotify = null;
            _replayType = Property.ReplayParamData.ReplayType.NONE;
        }
    }

    /// <summary>
    /// ボム補充通知
    /// </summary>
    private class BombStockNotify : NotifyTextBase
    {
        /// <summary> 表示アイコン </summary>
        private Image _icon;
        /// <summary> 画面外になるまでのカウンター </summary>
        private int _counter;
        /// <summary> カウンター最大値 </summary>
        private static readonly int _maxCount = 90;
        /// <summary> 点滅する間隔 </summary>
        private static readonly int _blinkCount = 30;
        /// <summary> 薄くなり始めるカウンタ </summary>
        private static readonly int _startDisableCount = 60;
        /// <summary> ボム取得でスライドするとき </summary>
        private static readonly float _slideAddBombX = 50.0f;

        /// <summary>  取得ボム確認用 </summary>
        private Func<int> _getBombNum;
        /// <summary> ボム取得時通知か </summary>
        private bool _isAddBomb;

        /// <summary>
        /// Icon and text are found among the children of myRect and start disabled; a _counter of 0
        /// keeps Update idle until NotifyBombStock runs.
        /// </summary>
        public BombStockNotify(RectTransform myRect, Vector2 canvasSize, Func<Vector3> getPacPosition, Func<int> getBombNum)
            : base(myRect, myRect.GetComponentInChildren<Text>(), canvasSize, getPacPosition)
        {
            _icon = myRect.GetComponentInChildren<Image>();
            _icon.enabled = false;

            // Drawn 75 canvas units above the tracked position.
            _drawY = 75.0f;

            _text.font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t);
            _text.RequestCharacters(_text.text, _text.fontSize);
            _text.enabled = false;
            _counter = 0;

            _getBombNum = getBombNum;
            _isAddBomb = false;
        }

        /// <summary>
        /// テキストを返す
        /// </summary>
        public override Text GetText()
        {
            return _text;
        }

        /// <summary>
        /// ボム残り通知通知更新
        /// </summary>
        public override void Update()
        {
            // Counts 90 frames down, recomputing the position each frame so the notify follows
            // PacPosition. Alpha is min(counter / 60, 1), so it is full for the first 30 frames
            // and then fades, e.g. counter 30 gives 0.5. At 0 the icon and text are both disabled.
            if (_counter > 0)
            {
                // カウンタ減らしてく
                _counter--;
                
                // ０になれば非表示
                if (_counter <= 0)
                {
                    _icon.enabled = false;
                    _text.enabled = false;
                    return;
                }

                // ボム獲得時はスライド
                PreparePosition();
                // For a bomb gain the notify is shifted 50 units left of the computed point;
                // otherwise it stays on that point.
                _selfRectTransform.anchoredPosition = _isAddBomb ? _selfRectTransform.anchoredPosition + Vector2.left * _slideAddBombX : _selfRectTransform.anchoredPosition;

                // α値設定
                SetColor(1, 1, 1, Mathf.Min(_counter / (float)_startDisableCount, 1));
            }
        }

        /// <summary>
        /// ボム残り通知通知
        /// </summary>
        public void NotifyBombStock(bool isAddBomb)
        {
            // The text shows the count before the gain, plus "+ 1" when a bomb was added:
            // ShotStock 3 with isAddBomb gives "X2 + 1", and without it gives "X3". Calling again
            // while visible restarts the 90-frame counter at full alpha.
            _isAddBomb = isAddBomb;
            _icon.enabled = true;
            _text.enabled = true;

            // 配置設定
            PreparePosition();
            _selfRectTransform.anchoredPosition = _isAddBomb ? _selfRectTransform.anchoredPosition + Vector2.left * _slideAddBombX : _selfRectTransform.anchoredPosition;

            // α値設定
            SetColor(1, 1, 1, 1);

            // 数字設定
            _text.text = "X" + (_getBombNum() - (_isAddBomb ? 1 : 0)) + (_isAddBomb ? " + 1" : string.Empty);

            // 通知
            _counter = _maxCount;
        }

        /// <summary>
        /// アイコン設定
        /// </summary>
        public void SetIcon(Sprite icon)
        {
            _icon.sprite = icon;
        }

        /// <summary>
        /// カラー設定
        /// </summary>
        private void SetColor(float r, float g, float b, float alpha)
        {
            // Sets the icon and the text to the same colour and alpha.
            _icon.color = new Color(r, g, b, alpha);
            _text.color = new Color(r, g, b, alpha);
        }
    }

    /// <summary>
    /// 減点通知
    /// </summary>
    private class PenaltyNotify : NotifyTextBase
    {
        /// <summary> カウンタ </summary>
        private int _counter;
        /// <summary> カウンタ最大値 </summary>
        private static readonly int _maxCount = 120;
        /// <summary> 薄くなり始めるカウンタ </summary>
        private static readonly int _startDisableCount = 60;

        /// <summary> 減点前のテキスト </summary>
        private Text _beforeText;
        /// <summary> 減点後のテキスト </summary>
        private Text _afterText;
        /// <summary> 矢印テキスト </summary>
        private Text _arrowText;

        /// <summary> 減点前のポイント色インデックス </summary>
        private int _beforeScoreColorIndex;
        /// <summary> 減点後のポイント色インデックス </summary>
        private int _afterScoreColorIndex;
        /// <summary> スコア色 </summary>
        private Color[] _scoreColors;


        /// <summary>
        /// Passes null as the base text because this notify is made of three separate Texts
        /// (Before, After and Arrow), and the arrow uses a different font from the numbers.
        /// </summary>
        public PenaltyNotify(RectTransform myRect, Vector2 canvasSize, Func<Vector3> getPacPosition)
            : base(myRect, null, canvasSize, getPacPosition)
        {
            Font font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t);
            _beforeText = myRect.FindChild("Before").GetComponent<Text>();
            _beforeText.font = font;
            _beforeText.RequestCharacters(_beforeText.text, _beforeText.fontSize);
            _afterText = myRect.FindChild("After").GetComponent<Text>();
            _afterText.font = font;
            _arrowText = myRect.FindChild("Arrow").GetComponent<Text>();
            _arrowText.font = Singleton<FontManager>.Instance.GetFont(FontList.DF_Heisei_W7);
            _arrowText.RequestCharacters(_arrowText.text, _arrowText.fontSize);
            _beforeText.enabled = false;
            _afterText.enabled = false;
            _arrowText.enabled = false;

            _drawY = 75.0f;

            _counter = 0;
        }

        /// <summary>
        /// テキストを返す
        /// </summary>
        public override Text GetText()
        {
            return _text;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            // Lasts 120 frames at the fixed place chosen in NotifyPenalty. Alpha is min(counter /
            // 60, 1), so it fades over the last 60 frames, e.g. counter 15 gives 0.25.
            if (_counter > 0)
            {
                // カウンタ減らしてく
                _counter--;

                // ０になれば非表示
                if (_counter <= 0)
                {
                    _beforeText.enabled = false;
                    _afterText.enabled = false;
                    _arrowText.enabled = false;
                    return;
                }

                // α値設定
                SetAlpha(Mathf.Min(_counter / (float)_startDisableCount, 1));
            }
        }

        /// <summary>
        /// 減点通知
        /// </summary>
        public void NotifyPenalty(int beforeScore, int afterScore)
        {
            //ゼロで通知はしない
            if (beforeScore <= 0 || beforeScore == afterScore)
            {
                return;
            }

            // The colour index is score / 100, clamped to the last entry of _scoreColors, and a
            // score at or above _ScoreCookieMax uses entry 0. E.g. 350 with five colours gives
            // min(3, 4) = 3, and 900 gives 4. SetScoreColors must have run first because
            // _scoreColors is read here.
            _beforeScoreColorIndex = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam()._ScoreCookieMax <= beforeScore ? 0 : Mathf.Min(beforeScore / 100, _scoreColors.Length - 1);
            _afterScoreColorIndex = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam()._ScoreCookieMax <= afterScore ? 0 : Mathf.Min(afterScore / 100, _scoreColors.Length - 1);

            _beforeText.text = beforeScore.ToString();
            _beforeText.color = _scoreColors[_beforeScoreColorIndex];
            _beforeText.enabled = true;

            _afterText.text = afterScore.ToString();
            _afterText.color = _scoreColors[_afterScoreColorIndex];
            _afterText.enabled = true;

            // The arrow takes the colour of the score before the penalty.
            _arrowText.color = _scoreColors[_beforeScoreColorIndex];
            _arrowText.enabled = true;

            // 通知
            _counter = _maxCount;

            // 配置設定
            PreparePosition();
        }

        /// <summary>
        /// スコア色情報セット
        /// </summary>
        public void SetScoreColors(Color[] scoreColors)
        {
            // Called from SetMapAssetsInternal with the map's score colour pattern.
            _scoreColors = scoreColors;
        }

        /// <summary>
        /// カラー設定
        /// </summary>
        private void SetAlpha(float alpha)
        {
            _beforeText.color = new Color(_beforeText.color.r, _beforeText.color.g, _beforeText.color.b, alpha);
            _afterText.color = new Color(_afterText.color.r, _afterText.color.g, _afterText.color.b, alpha);
            _arrowText.color = new Color(_arrowText.color.r, _arrowText.color.g, _arrowText.color.b, alpha);
        }
    }

    /// <summary>
    /// パワーアップ通知
    /// </summary>
    private class PowerupNotify : NotifyTextBase
    {
        /// <summary> カウンタ </summary>
        private int _counter;
        /// <summary> カウンタ最大値 </summary>
        private static readonly int _maxCount = 60;
        /// <summary> 薄くなり始めるカウンタ </summary>
        private static readonly int _startDisableCount = 15;

        /// <summary>
        /// Drawn 60 units above the tracked point; the Text is on myRect itself rather than on a
        /// child.
        /// </summary>
        public PowerupNotify(RectTransform myRect, Vector2 canvasSize, Func<Vector3> getPacPosition)
            : base(myRect, myRect.GetComponent<Text>(), canvasSize, getPacPosition)
        {
            _drawY = 60.0f;

            _text.font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t);
            _text.RequestCharacters(_text.text, _text.fontSize);
            _text.enabled = false;
            _counter = 0;
        }

        /// <summary>
        /// テキストを返す
        /// </summary>
        public override Text GetText()
        {
            return _text;
        }

        /// <summary>
        /// パワーアップ通知更新
        /// </summary>
        public override void Update()
        {
            // Counts 60 frames down while following PacPosition each frame. Alpha is min(counter /
            // 15, 1), so the text stays opaque for 45 frames and fades over the last 15, e.g.
            // counter 6 gives 0.4.
            if (_counter > 0)
            {
                // カウンタ減らしてく
                _counter--;

                // ０になれば非表示
                if (_counter <= 0)
                {
                    _text.enabled = false;
                    return;
                }

                // α値設定
                SetAlpha(Mathf.Min(_counter / (float)_startDisableCount, 1));

                // 移動
                PreparePosition();
            }
        }

        /// <summary>
        /// パワーアップ通知
        /// </summary>
        public void NotifyPowerup()
        {
            // Calling again restarts the 60-frame counter, and the next Update sets full alpha
            // because min(59 / 15, 1) = 1.
            _text.enabled = true;

            // 通知
            _counter = _maxCount;

            // 配置設定
            PreparePosition();
        }

        /// <summary>
        /// カラー設定
        /// </summary>
        private void SetAlpha(float alpha)
        {
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, alpha);
        }
    }

    /// <summary>
    /// 1UP通知
    /// </summary>
    private class OneUPNotify : NotifyTextBase
    {
        /// <summary> カウンタ </summary>
        private int _counter;
        /// <summary> カウンタ最大値 </summary>
        private static readonly int _maxCount = 60;
        /// <summary> 薄くなり始めるカウンタ </summary>
        private static readonly int _startDisableCount = 15;

        /// <summary>
        /// Same timing as PowerupNotify but drawn 105 units above the tracked point, higher than
        /// the bomb and penalty notifies at 75 and the powerup at 60.
        /// </summary>
        public OneUPNotify(RectTransform myRect, Vector2 canvasSize, Func<Vector3> getPacPosition)
            : base(myRect, myRect.GetComponent<Text>(), canvasSize, getPacPosition)
        {
            _drawY = 105.0f;

            _text.font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t);
            _text.RequestCharacters(_text.text, _text.fontSize);
            _text.enabled = false;
            _counter = 0;
        }

        /// <summary>
        /// テキストを返す
        /// </summary>
        public override Text GetText()
        {
            return _text;
        }

        /// <summary>
        /// 1UP通知更新
        /// </summary>
        public override void Update()
        {
            if (_counter > 0)
            {
                // カウンタ減らしてく
                _counter--;

                // ０になれば非表示
                if (_counter <= 0)
                {
                    _text.enabled = false;
                    return;
                }

                // α値設定
                SetAlpha(Mathf.Min(_counter / (float)_startDisableCount, 1));

                // 移動
                PreparePosition();
            }
        }


        /// <summary>
        /// 1UP通知
        /// </summary>
        public void NotifyOneUP()
        {
            _text.enabled = true;

            // 通知
            _counter = _maxCount;

            // 配置設定
            PreparePosition();
        }

        /// <summary>
        /// カラー設定
        /// </summary>
        private void SetAlpha(float alpha)
        {
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, alpha);
        }
    }

    /// <summary>
    /// Shared base for pop-ups that track a world position: subclasses set _drawY and call
    /// PreparePosition to place their rect above the point given by the delegate.
    /// </summary>
    private abstract class NotifyTextBase
    {
        /// <summary> テキスト </summary>
        protected Text _text;
        /// <summary> 自身の座標レクトトランスフォーム </summary>
        protected RectTransform _selfRectTransform;
        /// <summary> 親の位置座標 </summary>
        protected Vector2 _parentAnchoredPosition;
        /// <summary> 画面のサイズ </summary>
        protected Vector2 _canvasSize;
        /// <summary> 座標取得 </summary>
        protected Func<Vector3> _getPosition;
        /// <summary> パックマンよりどれだけ上の座標に配置するか </summary>
        protected float _drawY;

        public NotifyTextBase(RectTransform myRect, Text text, Vector2 canvasSize, Func<Vector3> getPosition)
        {
            _text = text;
            _selfRectTransform = myRect;
            // The parent's anchored position is read only once, here, so PreparePosition uses this
            // stored value rather than the parent's current one.
            _parentAnchoredPosition = myRect.parent.GetComponent<RectTransform>().anchoredPosition;
            _canvasSize = canvasSize;
            _getPosition = getPosition;
        }
        /// <summary>
        /// 更新
        /// </summary>
        public abstract void Update();
        /// <summary>
        /// テキストを返す
        /// </summary>
        public abstract Text GetText();

        /// <summary>
        /// 配置規準設定
        /// </summary>
        protected void PreparePosition()
        {
            // Converts the world point to viewport space (0 to 1 across the view) through the
            // shared static _charaCamera, scales it to the canvas size and shifts it so the centre
            // is 0, then adds the parent offset, plus _drawY on y. E.g. a 1920x1080 canvas,
            // viewport (0.75, 0.5) and zero parent offset give (480, 0 + _drawY).
            var charaPosition = _charaCamera.WorldToViewportPoint(_getPosition());
            _selfRectTransform.anchoredPosition3D = new Vector3(charaPosition.x * (_canvasSize.x) - ((_canvasSize.x) / 2.0f) + _parentAnchoredPosition.x, charaPosition.y * (_canvasSize.y) - ((_canvasSize.y) / 2.0f) + _parentAnchoredPosition.y + _drawY, 0);
        }
    }
}
