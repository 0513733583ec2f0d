/*
 * Drives adventure-mode play through a table of phases inherited from StateGamePlaying; Init runs
 * the base setup and then enters INIT. Only the PLAYING entry has a pre-update handler, which ends
 * play when the countdown timer reaches zero, while its update handler ends play with success once
 * the clearing score reaches the course goal. Both outcomes are reported as notifications to the
 * game framework rather than by changing phase here.
 */
using System.Collections.Generic;
using UnityEngine;
using static Pce2Input;

public class StateAdventurePlaying : StateGamePlaying
{
    public StateAdventurePlaying()
    {
        // Each entry binds a phase to its update handler, an entry handler in the third slot and a
        // pre-update handler in the fourth; null leaves a slot empty, so MOVE_MAP only updates and
        // END does nothing.
        _phaseParamList = new List<PhaseParam>()
        { 
            new PhaseParam(Phase.INIT, new ProcessFunc(UpdateInit), new ProcessFunc(OnInit), null),
            new PhaseParam(Phase.READY, new ProcessFunc(UpdateReady), new ProcessFunc(OnReady), null),
            new PhaseParam(Phase.PLAYING, new ProcessFunc(UpdatePlaying), null, new ProcessFunc(PreUpdatePlaying)), 
            new PhaseParam(Phase.MOVE_MAP, new ProcessFunc(UpdateMoveMap), null, null),
            new PhaseParam(Phase.GAMEOVER, new ProcessFunc(UpdateGameover), new ProcessFunc(OnGameOver), null),
            new PhaseParam(Phase.END, null, null, null),
        };
    }

    ~StateAdventurePlaying()
    {
    }

    public override void Init()
    {
        base.Init();

        SetPhase(Phase.INIT);
    }

    private void UpdatePlaying()
    {
        GameTuningParamGameRule gameRule = GameFramework.Instance.GetGamePlayInfo().GetTuningParamGameRule();
        if (gameRule == null)
        {
            // A missing game rule skips the goal check entirely for this frame.
            return;
        }

        // ゲームルールでクリアする設定になっているか
        if (gameRule.isClearByGoalScore)
        {
            // 判定するのはクリア扱いのスコアなので、表示用スコアやハイスコアではない
            GamePlayInfo gamePlayInfo = GameFramework.Instance.GetGamePlayInfo();
            if (gamePlayInfo != null)
            {
                if (gamePlayInfo.GetTuningParamCource() != null)
                {
                    int goalScore = gamePlayInfo.GetTuningParamCource().goalScore;
                    // For example, with goalScore 5000 a total of exactly 5000 already triggers
                    // MISSION_ACCOMPLISHED.
                    if (gamePlayInfo.ScoreMng.Score.Total >= goalScore)
                    {
                        _gameFramework.Notify(GameFramework.NotifyLabel.MISSION_ACCOMPLISHED);
                        return;
                    }
                }
            }
        }
    }

    private void PreUpdatePlaying()
    {
        // ゲームルールによるクリア判定より、ミスフラグが立たないように時間切れでの終了を優先させる
        if (_gamePlayInfo.GetTimer().GetTime() == 0)
        {
            bool isNotify = false;

            // ミスフラグが立っていないか
            if (GameFramework.Instance.IsMoveMapState() == false)
            {
                isNotify = true;
            }

            if (isNotify)
            {
                // 残機数がなくなっていない状態なら時間切れ
                if (Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS)
                {
                    // ボス退場演出中は処理しないようにする
                    if (_gameFramework.HasNotify(GameFramework.NotifyLabel.BOSS_EXIT_START) == false)
                    {
                        // 制限時間が尽きる扱いと同じ破壊されて残機がなくなる扱いにする
                        _gameFramework.Notify(GameFramework.NotifyLabel.DESTRUCTION_BY_BOSS);
                    }
                }
                else
                {
                    _gameFramework.Notify(GameFramework.NotifyLabel.TIME_OVER);
                }
            }
        }
        // 残機切れ
        else if (_gamePlayInfo.Zanki == 0)
        {
        }
    }
}
