/*
 * Moves the boss through one attack. An AttackCount above 1 selects the second set of time,
 * transition time, curve and distance settings; otherwise the first set is used. Each frame the z
 * position follows the curve, blended from the start position during the transition frames. When
 * _attackTime frames have passed, the attack's map, ghost, sound and vibration effects fire for a
 * count of 1 or 2, and the state returns to kNormal. CheckDestruction can end a frame early.
 */
using UnityEngine;
using PCE2;
using PCE2_Const;
using Boss = PCE2.Boss;

/// <summary>
/// アタック
/// </summary>
public class StateBossAttack : StateBossBase
{
    Vector3 _startPos = Vector3.zero;
    int _attackTime = 0;
    int _attackTransTime = 0;
    AnimationCurve _attackCurve;
    float _attackDistance = 0;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StateBossAttack()
    {
        _modeCnt.Reset(false);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init()
    {
        _modeCnt.Reset(true);

        //スタート位置でkeep.
        _startPos = CharaObj.Pos;
        // Every count above 1 uses the second set, and counts 0 and 1 use the first.
        _attackTime = CharaObj.AttackCount > 1 ? AnimSetting._BossAttack2Time : AnimSetting._BossAttack1Time;
        _attackTransTime = CharaObj.AttackCount > 1 ? AnimSetting._BossAttack2TransTime : AnimSetting._BossAttack1TransTime;
        _attackCurve = CharaObj.AttackCount > 1 ? AnimSetting._BossAttack2Curve : AnimSetting._BossAttack1Curve;
        _attackDistance = CharaObj.AttackCount > 1 ? AnimSetting._BossAttack2Distance : AnimSetting._BossAttack1Distance;

        BossModel bossModel = CharaObj.Model as BossModel;
        if (bossModel != null)
        {
            //攻撃中は表示.
            bossModel.VisibleBody(true);
            // The second attack plays Attack2st, the others play Default. Wait is passed as the
            // second argument.
            bossModel.SetAction(((CharaObj.AttackCount > 1) ?
                                       Boss.Animation.BossActionList.Attack2st :
                                       Boss.Animation.BossActionList.Default),
                                       Boss.Animation.BossActionList.Wait);
        }

        //ボスSE設定.
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Boss_Screem);
    }

    /// <summary>
    /// 毎フレームの更新処理
    /// </summary>
    public override void Update()
    {
        // When this returns true, the rest of the frame, including the timer advance, is skipped,
        // so the attack holds in place.
        if (CharaObj.CheckDestruction(PlayInfo.GetTimer().GetTime()))
        {
            return;
        }

        // The curve target is recomputed each frame. Because the timer starts at 0, the first
        // frame evaluates curve(0).
        float scale = (float)_modeCnt.GetTime() / (float)_attackTime;
        Vector3 endpos = new Vector3(0.0f, 0.0f, _attackDistance * _attackCurve.Evaluate(scale));
        if (_modeCnt.GetTime() < _attackTransTime)
        {
            // The blend runs from the start position toward a target that is itself moving. For
            // example, with a transition of 10 frames at frame 5, the boss is halfway between the
            // start and the current target.
            scale = (float)_modeCnt.GetTime() / (float)_attackTransTime;
            CharaObj.Pos = Vector3.Lerp(_startPos, endpos, scale);
        }
        else
        {
            CharaObj.Pos = endpos;
        }

        MapObject mapObject = GameFw.GetCurrentMapObj();
        if (_modeCnt.GetTime() >= _attackTime)
        {
            // Counts other than 1 and 2 fire no effects but still return to kNormal below.
            switch (CharaObj.AttackCount)
            {
                case 1:
                    { //１回目アタック.
                        GameFw.ForceBlowoutSleepGhost();
                        GameFw.ForceAngryTrain();

                        if (PlayInfo.GetTuningParamCource().IsAreaTutorial() == false)
                        {
                            GameFw.Notify(GameFramework.NotifyLabel.EXTEND_PACMAN_BOSS);
                        }
                        if (mapObject != null)
                        {
                            mapObject.Model.SetFloorAttack(PCE2.MapModel.DmgFxPattern.Attack1st);
                        }

                        //SE 1回目壊す音.
                        SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.BossAttack1);
                        Pce2Input.SetVibrate(Pce2Input.VibrateType.BOSS_HITS_WALL);
                    }
                    break;
                case 2:
                    { //2回目アタック.
                        GameFw.ForceAngryTrain();
                        if (mapObject != null)
                        {
                            // Only the second attack turns off angry-ghost territory mode.
                            mapObject.IsAngryGhostTerritoryMode = false;
                        }
                        if (PlayInfo.GetTuningParamCource().IsAreaTutorial() == false)
                        {
                            GameFw.Notify(GameFramework.NotifyLabel.EXTEND_PACMAN_BOSS);
                        }
                        if (mapObject != null)
                        {
                            mapObject.Model.SetFloorAttack(PCE2.MapModel.DmgFxPattern.Attack2nd);
                        }

                        //SE 2回目壊す音.
                        SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.BossAttack2);
                        Pce2Input.SetVibrate(Pce2Input.VibrateType.BOSS_HITS_WALL);
                    }
                    break;
            }

            // This fires on the first frame the timer reaches _attackTime.
            CharaObj.StateCtrl.SetNextState(BossState.kNormal);
        }

        // The timer advances at the end of the frame, so each frame's position uses the count from
        // before the increment.
        this._modeCnt.Update(1);
    }

    /// <summary>
    /// 終期化
    /// </summary>
    public override void Term()
    {
    }
}
