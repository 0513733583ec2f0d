/*
 * Runs the boss exit demo as a timed chain of phases. Init sets a short start wait. Update counts
 * one tick per call on _timer and moves on when _phaseTime is reached. SetPhase resets the timer,
 * sends the phase's NotifyBossExitMsg and takes its length from the animation settings. SerialEat
 * has no length and ends only when GameFramework.IsEndBossDemo reports true. After WaitResultUI
 * the state notifies BOSS_EXIT_END and rests in End, and Term shows the HUD again, which
 * WaitExitMap hid.
 */
using UnityEngine;
using PCE2;

// The boss exit demo: sends the exit messages to every character phase by phase, then BOSS_EXIT_END.
// Until the clear, a skip (OK) jumps straight to it.
public class StateGameBossExit : StateGameBase
{
    /// <summary>
    /// The order of the values matters: Update's skip check compares phases with &lt; and &gt;, and
    /// SetPhase(_phase + 1) relies on each phase being followed by the next one listed.
    /// </summary>
    enum Phase
    {
        Wait = 0,
        WaitExitMap,
        AppearPacmanMinion,
        CompressBoss,
        SerialEat,
        Clear,
        FlyAwayBoss,
        WaitResultUI,
        End,
    }

    //  時間管理
    private CountTimer _timer = new CountTimer(false);
    /// <summary>
    /// Length of the current phase in Update ticks, compared with _timer.GetTime(); SerialEat and
    /// End never read it.
    /// </summary>
    private int _phaseTime;
    private Phase _phase;

    // Frames before the first message, so the characters have entered their exit states.
    private static int TIME_START_WAIT = 4;

    public override void Init()
    {
        _phase = Phase.Wait;
        _phaseTime = TIME_START_WAIT;
        _timer.Reset(true);
    }

    public override void Update()
    {
        _timer.Update(1);

        // The skip window is strictly after Wait and before Clear, so only WaitExitMap,
        // AppearPacmanMinion, CompressBoss and SerialEat can be skipped. The early return keeps
        // the phase switch below from running on the same tick.
        if (_phase < Phase.Clear && _phase > Phase.Wait && IsSkipped())
        {
            GameFramework.Instance.NotifyBossExitMsg(NotifyMessageBossExit.SkipDemo);
            GameFramework.Instance.DisplayButtonGuideSkip(false, true);
            SetPhase(Phase.Clear);
            return;
        }

        // Read before the switch, so a phase started by SetPhase during this tick is first checked
        // on the next tick, against a freshly reset timer.
        bool isTimeUp = _timer.GetTime() >= _phaseTime;
        switch (_phase)
        {
            case Phase.Wait:
                if (isTimeUp)
                {
                    SetPhase(Phase.WaitExitMap);
                }
                break;
            case Phase.WaitExitMap:
            case Phase.AppearPacmanMinion:
            case Phase.CompressBoss:
            case Phase.Clear:
            case Phase.FlyAwayBoss:
                if (isTimeUp)
                {
                    // Steps to the next enum value: WaitExitMap to AppearPacmanMinion,
                    // CompressBoss to SerialEat, Clear to FlyAwayBoss and FlyAwayBoss to
                    // WaitResultUI.
                    SetPhase(_phase + 1);
                }
                break;
            case Phase.SerialEat:
                // Ends when the hero has nothing left to eat.
                if (GameFramework.Instance.IsEndBossDemo())
                {
                    SetPhase(Phase.Clear);
                }
                break;
            case Phase.WaitResultUI:
                if (isTimeUp)
                {
                    GameFramework.Instance.NotifyBossExitMsg(NotifyMessageBossExit.WaitEnd);
                    // Set directly rather than through SetPhase, so End sends no phase message,
                    // and with no case for End, later Updates only advance the timer.
                    _phase = Phase.End;
                    //  状態変更命令
                    GameFramework.Instance.Notify(GameFramework.NotifyLabel.BOSS_EXIT_END);
                }
                break;
        }
    }

    /// <summary>
    /// Undoes the HUD hiding done when WaitExitMap starts, including after a skip.
    /// </summary>
    public override void Term()
    {
        //  後始末
        DisplayGame.Controll hud = GameFramework.Instance.GetHudControll();
        if (hud != null)
        {
            hud.IsShow = true;
        }
    }

    // Starts a phase: sends its message and sets how many frames it lasts.
    private void SetPhase(Phase phase)
    {
        AnimationSettingParam anim = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
        GameFramework gameFw = GameFramework.Instance;
        CameraManager cameraMng = SingletonMonoBehaviour<CameraManager>.Instance;
        DisplayGame.Controll hud = gameFw.GetHudControll();
        // Read on every phase change, though only Clear and FlyAwayBoss use it.
        bool isPerfect = gameFw.GetGamePlayInfo().IsBossResultPerfect();

        _phase = phase;
        _timer.Reset(true);
        switch (phase)
        {
            case Phase.WaitExitMap:
                // カメラをボス退場演出モードに, 表示物を非表示に.
                cameraMng.GameDirector.SetMode(CCameraGameDirector.MODE.kBossExit);
                if (hud != null)
                {
                    hud.IsShow = false;
                }
                gameFw.NotifyBossExitMsg(NotifyMessageBossExit.Start);
                gameFw.DisplayButtonGuideSkip(true);
                // The boss spawns three minions a frame, then the maze moves away.
                _phaseTime = (anim._BossExitBossMinionNum + 2) / 3 + anim._BossExitMazeMoveTime;
                break;
            case Phase.AppearPacmanMinion:
                gameFw.NotifyBossExitMsg(NotifyMessageBossExit.AppearPacmanMinion);
                // One clone per life on the HUD, one every interval, each with its own move.
                int minionNum = (hud != null) ? hud.Zanki : 0;
                _phaseTime = minionNum * anim._BossExitPacMinionAppearIntervalTime + anim._BossExitPacMinionAppearMoveTime;
                break;
            case Phase.CompressBoss:
                // The boss bursts by itself when compressed, then its minions fly apart.
                gameFw.NotifyBossExitMsg(NotifyMessageBossExit.CompressBoss);
                // The compress time is a float, rounded up and given one extra tick: 2.5 gives 3 +
                // 1 = 4 ticks before the explosion time is added.
                _phaseTime = Mathf.CeilToInt(anim._BossExitBossCompressTime) + 1 + anim._BossExitBossMinionExplosionTime;
                break;
            case Phase.SerialEat:
                gameFw.NotifyBossExitMsg(NotifyMessageBossExit.SerialEat);
                cameraMng.Notify(CameraManager.NotifyLabel.EAT_BOSS_BATTLE);
                break;
            case Phase.Clear:
                gameFw.DisplayButtonGuideSkip(false);
                gameFw.NotifyBossExitMsg(NotifyMessageBossExit.Clear);
                // On a perfect result the Clear camera is EAT_LAST_ONE and BOSS_FINISH waits until
                // FlyAwayBoss; otherwise BOSS_FINISH is sent here and FlyAwayBoss sends no camera
                // notice.
                cameraMng.Notify(isPerfect ? CameraManager.NotifyLabel.EAT_LAST_ONE : CameraManager.NotifyLabel.BOSS_FINISH);
                _phaseTime = anim._BossExitShowClearTime;
                break;
            case Phase.FlyAwayBoss:
                gameFw.NotifyBossExitMsg(NotifyMessageBossExit.FlyAwayBoss);
                if (isPerfect)
                {
                    cameraMng.Notify(CameraManager.NotifyLabel.BOSS_FINISH);
                }
                _phaseTime = anim._BossExitFlyAwayTime;
                break;
            case Phase.WaitResultUI:
                gameFw.NotifyBossExitMsg(NotifyMessageBossExit.WaitResultUI);
                _phaseTime = anim._BossExitClearWaitTime;
                break;
        }
    }

    /// <summary>
    /// Returns true only on the tick OK is triggered, outside replay mode, and while GameFramework
    /// allows skipping.
    /// </summary>
    private bool IsSkipped()
    {
        // リプレイモードなら処理しない
        if (Singleton<Property>.Instance.ReplayParam.IsReplayMode() == true)
        {
            return false;
        }

        return Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.OK) && GameFramework.Instance.IsEnableSkipBossDemo();
    }
}
