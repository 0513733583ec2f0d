/*
 * Plays the boss-appearance demo as a state machine keyed on _phase. Phase 0 waits out a
 * countdown, then puts camera, HUD, BGM and skip guide into demo mode; phase 1 slides the maze
 * maps through MoveMap, handles skip and READY/GO notices, and ends when the framework reports the
 * demo over and the countdown is zero. A pause seen in either phase stops sound and moves to phase
 * 2, which keeps calling AppearDemoEnd; that only notifies BOSS_APPEAR_END once MoveMap(true)
 * succeeds.
 */
using UnityEngine;
using static Pce2Input;
using PCE2;

public class StateGameBossAppearance : StateGameBase
{
    //  時間管理
    protected CountTimer _timer;
    /// <summary>
    /// Reloaded from the animation settings on each MoveMap call past the permission check.
    /// </summary>
    protected int _moveMapTimeMax;
    protected bool _isShowReady;
    protected bool _isShowGo;

    /// <summary>
    /// 0 waits for the start countdown, 1 runs the demo, 2 finishes it after a pause.
    /// </summary>
    protected int _phase;

    protected CountTimer _progressTimer = new CountTimer(false);

    /// <summary>
    /// Counts MoveMap calls since Init; divided by _moveMapTimeMax it gives the slide progress.
    /// </summary>
    protected CountTimer _moveMapTimer = new CountTimer(false);

    /// <summary>
    /// Stays true until the current map object reports its model set up; SetupMapCharacterModel
    /// then runs once, and until then MoveMap cannot report the slide finished.
    /// </summary>
    protected bool _isMapSetupWorking = true;

    private static int TIME_READY_GO = 30;

	//  コンストラクタ
	public StateGameBossAppearance()
	{
        //  制限時間初期化
        _timer = new CountTimer(true);
    }

    //  初期化
    public override void Init()
    {
        //  時間初期化
        _timer.InitCountDown(4, true);
        _progressTimer.Reset(false);

        _phase = 0;

        _moveMapTimer.Reset(true);
        _isMapSetupWorking = true;

        _isShowReady = false;
        _isShowGo = false;

        // ボス出現デモスキップ管理初期化
        GameFramework.Instance.GetGamePlayInfo().BossDemoSkip = false;
    }

    public override void Update()
    {
        _progressTimer.Update(1);

        DisplayGame.Controll hud = GameFramework.Instance.GetHudControll();

        switch (_phase)
        {
            case 0:
                _timer.Update(1);
                if (_timer.GetTime() == 0)
                {
                    GameFramework.Instance.NotifyBossAppearMsg(NotifyMessageBossAppear.Start);

                    // Pause is checked only on the frame the countdown reaches zero, and jumping
                    // out here skips the camera, HUD and BGM changes below.
                    if (IsPaused())
                    {
                        SoundManager soundMng = SingletonMonoBehaviour<SoundManager>.Instance;
                        soundMng.Stop();
                        _phase = 2;
                        break;
                    }

                    // カメラをボス出現演出モードに.
                    // 成立した場合、カメラが動かなくなる.		
                    SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.SetMode(CCameraGameDirector.MODE.kBossAppearance);

                    // ユニットが止まった状態なので、表示物を全て非表示にする.
                    if (hud != null)
                    {
                        hud.IsShow = false;
                    }

                    //  アニメーションスピードをもとに戻す.
                    MapModelManager.Instance.SetBackGroundAnimationSpeed( -1.0f );

                    // ボス出現BGMに切り替え
                    SoundManager sMng = SingletonMonoBehaviour<SoundManager>.Instance;
                    sMng.Play(BGMTagEnum.BGMTag.BossJingleAppearance);

                    // デモスキップ可能時間が発生するので、ボタンガイドを表示する
                    GameFramework.Instance.DisplayButtonGuideSkip(true);
                    
                    //  演出終了判定フェーズへ.
                    _phase = 1;
                    // The countdown is reused in phase 1 as a minimum wait: the demo can only end
                    // once it is back at zero.
                    _timer.InitCountDown(4, true);
                    _progressTimer.Reset(true);
                    break;
                }
                break;
            case 1:
                // Unlike phase 0, pause is checked on every phase 1 frame; IsPaused also sets
                // BossDemoSkip.
                if (IsPaused())
                {
                    SoundManager soundMng = SingletonMonoBehaviour<SoundManager>.Instance;
                    soundMng.Stop();
                    _phase = 2;
                    break;
                }

                MoveMap();

                // スキップ操作による演出終了
                if (IsSkipped() == true)
                {
                    _isShowReady = true;
                    // ボス出現デモがスキップされたことをゲームプレイ情報に伝える.
                    GameFramework.Instance.GetGamePlayInfo().BossDemoSkip = true;

                    SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.SetMode(CCameraGameDirector.MODE.kNormal);
                    SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(3);

                    // デモスキップ可能時間が終了するので、ボタンガイドを非表示にする
                    GameFramework.Instance.DisplayButtonGuideSkip(false, true);
                    // Restarts the countdown at 3 whatever its value, so the end or WaitGame
                    // checks below wait for it again after a skip.
                    _timer.InitCountDown(3, true);
                }

                // ボス出現デモスキップ不可鍵が解除されたが、スキップ可能であれば「READY」の表示を行う
                if( (_isShowReady == false) &&
                    (GameFramework.Instance.IsEnableShowReadyGoInBossDemo(false)) )
                {
                    if (hud != null)
                    {
                        hud.CallBossReadyNotify();
                    }

                    // デモスキップ可能時間が終了するので、ボタンガイドを非表示にする
                    GameFramework.Instance.DisplayButtonGuideSkip(false);

                    _isShowReady = true;
                }

                // スキップ可能は鍵が解除されたが、チェッカーが移動不可能な状態であれば「GO」の表示を行う
                if ((false == _isShowGo) && (GameFramework.Instance.IsEnableShowReadyGoInBossDemo(true)))
                {
                    if (hud != null)
                    {
                        hud.CallBossGoNotify();
                    }
                    _isShowGo = true;
                }

                // ボス出現デモ終了
                _timer.Update(1);
                // Both conditions are required; if the framework is not done yet, a skipped demo
                // instead sends WaitGame on each frame the countdown reads zero.
                if ((GameFramework.Instance.IsEndBossDemo()) && (0 == _timer.GetTime()))
                {
                    AppearDemoEnd();
                }
                // ボス出現デモが早送りしている場合
                else if ( (GameFramework.Instance.GetGamePlayInfo().BossDemoSkip) && (0 == _timer.GetTime()) )
                {
                    GameFramework.Instance.NotifyBossAppearMsg(NotifyMessageBossAppear.WaitGame);
                }

                break;
            case 2:
                // Phase 2 retries every frame, because AppearDemoEnd does nothing while the
                // current map model is still being set up.
                AppearDemoEnd();
                break;
        }
    }

    public override void Term()
    {
        //  後始末
        DisplayGame.Controll hud = GameFramework.Instance.GetHudControll();
        if (hud != null)
        {
            hud.IsShow = true;
        }
    }

    /// <summary>
    /// MoveMap(true) snaps every map to its end position; the notifications and flag resets happen
    /// only once it reports success.
    /// </summary>
    public void AppearDemoEnd()
    {
        if (MoveMap(true))
        {
            GameFramework.Instance.NotifyBossAppearMsg(NotifyMessageBossAppear.WaitGame);
            // Boss出現デモ終了後にカメラをプレイヤー中心に戻す
            SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.SetMode(CCameraGameDirector.MODE.kNormal);
            //  状態変更命令
            GameFramework.Instance.Notify(GameFramework.NotifyLabel.BOSS_APPEAR_END);

            _isShowReady = false;
            _isShowGo = false;
        }
    }

    public void OnReadyGoEnd()
    {
    }

    /// <summary>
    /// Reports true only on the frame OK is triggered before READY has been shown; replay mode
    /// never reports a skip.
    /// </summary>
    private bool IsSkipped()
    {
        // リプレイモードなら処理しない
        if (Singleton<Property>.Instance.ReplayParam.IsReplayMode() == true)
        {
            return false;
        }

        if (Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.OK) && _isShowReady == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A PAUSE trigger, a suspended game mode or an open controller dialog counts; when the game
    /// mode is found it is marked paused and BossDemoSkip is set. Replay mode never pauses.
    /// </summary>
    private bool IsPaused()
    {
        // リプレイモードなら処理しない
        if (Singleton<Property>.Instance.ReplayParam.IsReplayMode() == true)
        {
            return false;
        }

        ModeGame game = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeGame>();
        // ポーズとコントローラー外し
        if (Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.PAUSE) ||
            ((game != null) && game.IsSuspend()) ||
            SingletonMonoBehaviour<Framework>.Instance.IsControllerDialogOpen() == true)
        {
            if (game != null)
            {
                // ポーズ限定処理開始を設定する
                game.SetBossDemoPaused(true);
                // ボス出現デモスキップフラグを立てる
                GamePlayInfo gamePlayInfo = GameFramework.Instance.GetGamePlayInfo();
                if (gamePlayInfo != null)
                {
                    gamePlayInfo.BossDemoSkip = true;
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Slides every map object along z by one map spacing and returns true once the slide is
    /// finished; complete forces the end positions.
    /// </summary>
    private bool MoveMap(bool complete = false)
    {
        AnimationSettingParam animationParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();

        //  監視する
        MapFramework mapFramework = GameFramework.Instance.GetMapFramework();
        int currentMapIndex = mapFramework.GetMapIndex();
        bool isMoveMapEnd = false;

        // complete bypasses this check so AppearDemoEnd can finish even when movement is not
        // allowed.
        if (false == complete)
        {
            // 動くことを許可されていない場合は、何もしない.
            if ( GameFramework.Instance.IsEnableMoveMapInBossDemo() == false )
            {
                return isMoveMapEnd;
            }
        }

        _moveMapTimeMax = animationParam._BossAppearMazeMoveTime;
        _moveMapTimer.Update(1);

        // For example, with a move time of 60 and the timer at 30 the progress is 0.5; from 60 on
        // it is clamped to 1.
        float anim = Mathf.Clamp01((float)_moveMapTimer.GetTime() / (float)_moveMapTimeMax);

        // すでに完了するためにBoolが渡されており、すでに時間が過ぎていたら
        if( complete || (anim >= 1.0f) ){
            isMoveMapEnd = true;
        }

        int mapNum = mapFramework.GetMapObjectNum();

        // While setup is pending the result is forced false even with complete, but positions
        // below are still updated.
        if (_isMapSetupWorking)
        {
            var m = mapFramework.GetMapObject(currentMapIndex);

            if (m != null && m.IsModelSetuped())
            {
                _isMapSetupWorking = false;
                mapFramework.SetupMapCharacterModel(currentMapIndex);
            }
            else
            {
                isMoveMapEnd = false;
            }
        }

            MoveOtherMapData moveData = null;
            for (int i = 0; i < animationParam._otherStageMapDataTbl.Length; i++)
            {
                if (animationParam._otherStageMapDataTbl[i]._otherStageMapType != GameFramework.ChangeOtherMapType.TYPE_DEFAULT)
                {
                    continue;
                }
                moveData = animationParam._otherStageMapDataTbl[i];
                break;
            }

            float time1 = moveData._otherStageRevMapTransAnimCurve1.Evaluate(anim);
            float time2 = moveData._otherStageRevMapTransAnimCurve2.Evaluate(anim);

            for (int i = 0; i < mapNum; i++)
            {
                MapObject mapObject = mapFramework.GetMapObject(i);
                if (mapObject != null && mapObject.Model != null)
                {
                    Vector3 v = mapObject.Pos;
                    // m is the offset from the current map; with _mapDistance 100 the current map
                    // moves from z -100 to 0 on curve 2 and the next from -200 to -100 on curve 1.
                    int m = i - currentMapIndex;
                    float currentP = moveData._mapDistance * (-m - 1);
                    float nextP = moveData._mapDistance * -m;

                    float t = (m == 0) ? time2 : time1;

                    if (isMoveMapEnd)
                    {
                        v.z = nextP;
                    }
                    else
                    {
                        // 現在地からずれた分しか進めない簡易処理。
                        v.z = currentP + (nextP - currentP) * t;
                    }

                    mapObject.Pos = v;
                }
            }

        

        return isMoveMapEnd;
    }
}
