/*
 * Defines a ghost that stays in place on a map object: its speed is always 0, its target is its
 * own position, and it has no train, home or colour. The constructor installs a two-state table,
 * kNormal and kBlowOut, whose attributes decide the hit and eat checks. Notify routes game events
 * into those states, and Eaten either merges the ghost into a train or blows it out. On each call,
 * StorePosToModel offsets the model by the parent map's position plus a bass-driven bob, picks the
 * Normal, Ijike or Medama model state, and creates or stops the spotlight effect to match. Enough
 * pacman hits clear the deep-sleep flag.
 */
using PCE2;
using UnityEngine;
using CharacterModel = PCE2.CharacterModel;
using Define = PCE2.Define;
using Ghost = PCE2.Ghost;

/// <summary>
/// ゴーストキャラクタークラス(寝てるゴースト)
/// </summary>
public class GhostSleepCharacter : GhostCharacterBase
{
    public GhostSleepCharacter (int id) : base(id)
    {
        _ghostStateController = new GhostStateController (typeof(StateGhostBase));
        _ghostStateController.SetupStateTable (_StateTable);
        _ghostStateController.SetNextState (GhostState.kNormal);
        _ghostStateController.SetCharacter (this);
    }

    ~GhostSleepCharacter ()
    {

    }

    /// <summary>
    /// kNormal allows hit and eat checks, map moves and freezing. kBlowOut carries only Medama and
    /// Exit, so once blown out the ghost can no longer be hit or eaten, and StorePosToModel shows
    /// the Medama model.
    /// </summary>
    private static readonly GhostStatePair[] _StateTable =
    {
        new GhostStatePair (GhostState.kNormal,     new GhostStateParam (typeof(StateGhostNormalSleep),
               GSAtr.HitCheck | GSAtr.EatCheck | GSAtr.MoveMap | GSAtr.Freeze)),
        new GhostStatePair (GhostState.kBlowOut,    new GhostStateParam (typeof(StateGhostBlowOut),     GSAtr.Medama | GSAtr.Exit)),
    };

    /// <summary>
    /// 片付け
    /// </summary>
    public override void Term()
    {
        base.Term();
        _parentMapObject = null;

        // Stops the spotlight if one is still running, so the effect does not outlive the ghost.
        if (_spotLightGenId.HasValue)
        {
            GameFramework.Instance.EffectGenerator.StopEffectByGenerateID(Effect.EffectID.GHOST_SPOTLIGHT_NEMURI, _spotLightGenId.Value);
            _spotLightGenId = null;
        }
    }

    /// <summary>
    /// モデルのタイプを取得する
    /// </summary>
    protected override CharacterModel.ModelList GetModelType ()
    {
        return CharacterModel.ModelList.Midori;
    }

    /// <summary>
    /// オブジェタイプを取得する
    /// </summary>
    public override Define.ObjType GetObjType ()
    {
        return Define.ObjType.Sleep;
    }

    /// <summary>
    /// マップ端のオフセットサイズを取得する
    /// </summary>
    public override float GetOffsetMargin ()
    {
        // Sleepゴーストはゴーストのハウスの性質を受けない
        return 0.5f;
    }

    /// <summary>
    /// 親の列車を設定する
    /// </summary>
    public override void SetParentTrainObject (TrainObject trainObj)
    {

    }

    /// <summary>
    /// 親の列車を取得する
    /// </summary>
    public override TrainObject GetParentTrainObject ()
    {
        return null;
    }

    /// <summary>
    /// 列車移動の目標座標を設定する
    /// </summary>
    public override void SetTrainTargetPos(Vector3 targetPos, int index, bool isHead = false)
    {
    }

    /// <summary>
    /// 列車移動の目標座標が有効か
    /// </summary>
    public override bool IsEnableTrainTraget ()
    {
        // 列車を飛び出す状況は無い
        return false;
    }

    /// <summary>
    /// 列車の中における自分のインデックスを取得する
    /// </summary>
    public override int GetTrainIndex ()
    {
        return 0;
    }

    /// <summary>
    /// 列車移動の目標地点を取得する
    /// </summary>
    public override Vector3 GetTrainTargetPos ()
    {
        return Vector3.zero;
    }

    /// <summary>
    /// 列車の先頭か
    /// </summary>
    public override bool IsTrainHead ()
    {
        return true;
    }

    /// <summary>
    /// パックマンに当たった時のゴーストの移動速度への補正値(一定時間止まるかどうかで設定)
    /// </summary>
    public override float GetHitPacmanSpeedRate ()
    {
        return TuningGhost._pacHitSleepGhostVelocity;
    }

    /// <summary>
    /// パックマンに当たった時のゴーストの移動速度への補正値(一定時間減速するかどうかで設定)
    /// </summary>
    public override float GetHitPacmanBrakeRate ()
    {
        return TuningGhost._pacHitSleepGhostSpeedRate;
    }

    /// <summary>
    /// パックマンと衝突してよいか
    /// </summary>
    public override bool IsEnableHitCheck()
    {
        bool is_able = StateCtrl.CheckStateAttr (GSAtr.HitCheck);
        return is_able;
    }

    /// <summary>
    /// 食べることができるか
    /// </summary>
    /// <param name="expect">食べられる候補の状態も含めるか</param>
    public override bool IsEatable(bool expect = true)
    {
        // Eatable only while Ijike and powered up, and only in a state with EatCheck, or with
        // EatCand when expect is true; with the table above, only kNormal qualifies.
        bool is_able = IsIjike() && PlayInfo.IsPowerup ()
         && (StateCtrl.CheckStateAttr (GSAtr.EatCheck) || (expect ? StateCtrl.CheckStateAttr (GSAtr.EatCand) : false ));
        return is_able;
    }

    //! 食べられた数を取得する
    public override int GetEatenCnt()
    {
        return 0;
    }

    //! 食べられた数を設定する
    public override void SetEatenCnt(int cnt = 0)
    {
    }
    
    /// <summary>
    /// Becomes true on a ForceWakeup notification and is never cleared in this class.
    /// </summary>
    public override bool IsForceWakeup()
    {
        return _forceWakeup;
    }

    /// <summary>
    /// 通知
    /// </summary>
    public override int Notify(NotifyMessage msg, int param = 0)
    {
        // Returns 1 only for a HitPacman handled while not Ijike, or when Eaten returns true;
        // every other message returns 0.
        int notify_ret = 0;
        switch (msg)
        {
            case NotifyMessage.PacmanDead:          // 相手(パックマン)が死んだ
                {
                    FreezeCnt.InitCountDown(param, true);
                }
                break;
            case NotifyMessage.HitPacman:           // 当たった時通知
                {
                    if (!IsIjike())
                    {
                        // While Ijike, hits are not reported back and do not count toward waking.
                        HitPacman();
                        notify_ret = 1;
                    }
                }
                break;
            case NotifyMessage.Eaten:           // 食べられた通知
                {
                    notify_ret = Eaten() ? 1 : 0;
                }
                break;
            case NotifyMessage.ForceWakeup:
                {
                    _forceWakeup = true;
                }
                break;
            case NotifyMessage.ForceBlowout:    // 強制的に遠くにふっとばす
                {
                    // Forced blow-out and destruction both lead to kBlowOut.
                    StateCtrl.SetNextState(GhostState.kBlowOut);
                }
                break;
            case NotifyMessage.Destruction:
                {
                    StateCtrl.SetNextState(GhostState.kBlowOut);
                }
                break;
            case NotifyMessage.MoveSameMapEnd: // 同じマップ内の移動が終わった
                {
                    if (_spotLightGenId.HasValue)
                    {
                        // After a map move the spotlight is detached from its pivot and stays put.
                        Singleton<EffectGenerator>.Instance.FixTranfrom(_spotLightGenId.Value);
                    }
                }
                break;
            case NotifyMessage.MoveOtherMapEnd: // 違うマップへの移動が終わった
                {
                    if (_spotLightGenId.HasValue)
                    {
                        Singleton<EffectGenerator>.Instance.FixTranfrom(_spotLightGenId.Value);
                    }
                }
                break;
        }
        return notify_ret;
    }

    /// <summary>
    /// 移動速度を更新する
    /// </summary>
    public override float UpdateSpeed ()
    {
        // Always 0, so the ghost never moves by itself.
        Speed = 0;
        return Speed;
    }

    /// <summary>
    /// 向かう位置を更新する
    /// </summary>
    public override Vector3 UpdateTargetPos ()
    {
        Vector3 pos = Pos;
        return pos;
    }

    /// <summary>
    /// モデルの設定
    /// </summary>
    public override void SetupModel ()
    {
        CharacterModelBase model;
        // The model is registered under this object's id as a Midori type. It is then switched to
        // 2D, which also applies the Normal state, and given the Sleep action.
        model  = Singleton<CharacterModelManager>.Instance.Register<GhostModel>(_objId, GetModelType(), this);
        _model = model as GhostModel;

        _model.SetMode (CharacterModel.CharaMode.Mode2D);

        GhostModel gmodel = _model as GhostModel;
        gmodel.SetAction (Ghost.Animation.GhostActionList.Sleep);
    }
    /// <summary>
    /// 情報をモデルの方に反映する
    /// </summary>
    protected override void StorePosToModel ()
    {
        base.StorePosToModel ();
        // The parent map offset, the bass bob and the sleep animation period are applied only when
        // the ghost sits on a map object.
        if (_model != null && _parentMapObject != null)
        {
            _model.Position += _parentMapObject.Pos;
            // A bass hit refills the timer to 10; without one it counts down by 1 per call. The
            // model therefore jumps 0.25 units up and sinks back over ten calls. For example, a
            // timer of 4 lifts it 0.25 × 4 / 10 = 0.1.
            if(SingletonMonoBehaviour<SoundManager>.Instance.IsShouldResponseBass())
            {
                _bassAnimationTimer = _maxBassAnimationTime;
            }
            else
            {
                if (_bassAnimationTimer > 0)
                {
                    _bassAnimationTimer--;
                }
            }
            _model.Position += Vector3.up * 0.25f * ((float)_bassAnimationTimer / (float)_maxBassAnimationTime);
            SetAnimDuration (PlayInfo.AnimDurationSleep);
        }
        GhostModel ghostmodel = _model as GhostModel;
        if (ghostmodel != null)
        {
            // The Medama state takes priority over Ijike; both stop the spotlight, and only the
            // Normal branch creates it.
            if (StateCtrl.CheckStateAttr(GSAtr.Medama))
            {
                if (ghostmodel.State != PCE2.GhostModel.ModelState.Medama)
                {
                    ghostmodel.SetState(PCE2.GhostModel.ModelState.Medama);
                }
                if (_spotLightGenId.HasValue)
                {
                    GameFramework.Instance.EffectGenerator.StopEffectByGenerateID(Effect.EffectID.GHOST_SPOTLIGHT_NEMURI, _spotLightGenId.Value);
                    _spotLightGenId = null;
                }
            }
            else if (IsIjike())
            {
                if (ghostmodel.State != PCE2.GhostModel.ModelState.Ijike)
                {
                    ghostmodel.SetState(PCE2.GhostModel.ModelState.Ijike);
                    ghostmodel.SetWalkDir(Direction.DIR.NOTHING);
                }
                if (_spotLightGenId.HasValue)
                {
                    GameFramework.Instance.EffectGenerator.StopEffectByGenerateID(Effect.EffectID.GHOST_SPOTLIGHT_NEMURI, _spotLightGenId.Value);
                    _spotLightGenId = null;
                }
            }
            else
            {
                if (ghostmodel.State != PCE2.GhostModel.ModelState.Normal)
                {
                    ghostmodel.SetState(PCE2.GhostModel.ModelState.Normal);
                }
                // The spotlight is created at most once, only in 2D and only when the framework
                // exists. It is attached to the effect pivot of the Normal part that SetState
                // recorded.
                if (_spotLightGenId.HasValue == false && ghostmodel.Mode == CharacterModel.CharaMode.Mode2D && GameFramework.Instance != null)
                {
                    Transform t = ghostmodel.GetEffectPivot();
                    _spotLightGenId = GameFramework.Instance.EffectGenerator.CreateEffect(Effect.EffectID.GHOST_SPOTLIGHT_NEMURI, t);
                }
            }
        }
    }

    /// <summary>
    /// 自分のホームポジションを返す
    /// </summary>
    public override UnityEngine.Vector3 GetHomePos()
    {
        return Vector3.zero;
    }
    
    /// <summary>
    /// 自分のテリトリーポジションを返す
    /// </summary>
    public override UnityEngine.Vector3 GetTerritoryPos()
    {
        return Vector3.zero;
    }
    /// <summary>
    /// 着地点を取得する
    /// </summary>
    public override UnityEngine.Vector3 GetLandingPos()
    {
        return Vector3.zero;
    }
    public override void SetLandingPos(Vector3 pos)
    {
    }
    /// <summary>
    /// 自身の色を取得
    /// </summary>
    public override GhostCharacterBase.ColorType GetColorType()
    {
        return GhostCharacterBase.ColorType.kNothing;
    }
    /// <summary>
    /// 巣原因を取得する
    /// </summary>
    public override GhostCharacterBase.CauseNest GetCauseOfNest()
    {
        return GhostCharacterBase.CauseNest.kStart;
    }
    /// <summary>
    /// パックマンを食べられるか
    /// </summary>
    public override bool IsEnableEatPacman()
    {
        return false;
    }

    /// <summary>
    /// 「反転」を有効とするか
    /// </summary>
    public override bool IsEnableTurnReverse()
    {
        return true;
    }

    /// <summary>
    /// モーションが1回分切り替わるのに必要なカウント数を設定する
    /// </summary>
    public override void SetAnimDuration(int duration)
    {
        // With durations disabled the model gets a duration of 0, and AnimDuration and AnimOffset
        // are left unchanged.
        if (!this.EnableDuration)
        {
            if (_model != null)
            {
                _model.SetDuration (0);
            }
            //サボっても切り替わるのちょっと怖い
            return;
        }

        {//再設定

            // The offset is recomputed only when the duration changes and a parent map exists, so
            // ghosts in different block columns are staggered: block x 7 with duration 3 gives
            // offset 1.
            bool is_create = (this.AnimDuration != duration);

            this.AnimDuration = duration;


            if (is_create && _parentMapObject != null)
            {
                UnityEngine.Vector2 block_pos = _parentMapObject.GetBlockPos(Pos);
                this.AnimOffset = (int)block_pos.x % this.AnimDuration;

            }

        }


        // Duration and offset are pushed to the model on every call, even when they are unchanged.
        if (_model != null)
        {
            _model.SetDuration (this.AnimDuration);
            _model.SetOffset (this.AnimOffset);
        }
    }

    /// <summary>
    /// 親マップの設定
    /// </summary>
    public void SetParentMapObject (MapObject mapObj)
    {
        _parentMapObject = mapObj;
    }
    /// <summary>
    /// 熟睡度アップ
    /// </summary>
    public void SetDeepSleep (int count)
    {
        // count is the number of hits HitPacman needs before deep sleep ends; its sign is ignored
        // there.
        _isDeepSleep = true;
        _hitCountForWakeup = count;
    }
    /// <summary>
    /// 食べられた
    /// </summary>
    private bool Eaten ()
    {
        const bool correct_goother_remove = false;
        bool notify_ret = false;
        // Eating extends the power-up time, adds score and notifies the quest controller, whether
        // the ghost joins a train or is blown out.
        PlayInfo.ExtendPowerup(TuningGhost._addIjikeTimeByGhost);
        PlayInfo.ScoreMng.NotifyEatGhost(correct_goother_remove, GetObjType(), Pos);
        // Looks for a train matching the kNothing colour. If one is found, the ghost is added
        // before the leader in kMergeTrainFly and this character is deleted; otherwise it goes to
        // kBlowOut.
        TrainObject trainObj = GameFw.FindMergeTrain(this.GetColorType(), true);
        if (trainObj != null)
        {
            GameFw.AddMinionsToTrain(trainObj, Pos, GameFramework.NewPosition.BEFORE_LEADER_FIRST, GhostState.kMergeTrainFly);
            RequestDelete();
        }
        else
        {
            StateCtrl.SetNextState(GhostState.kBlowOut);
        }
        
        QuestController.NotifyEatIjikeGhost ();
        return notify_ret;
    }

    /// <summary>
    /// パックマンにヒットした
    /// </summary>
    private void HitPacman ()
    {
        // Hits only count during deep sleep.
        if (!_isDeepSleep)
        {
            return;
        }

        int reset_count = Tuning._AngryCountResetTime;
        uint nowTime = (uint)PlayInfo.GetProgressTime ();
        // Hits closer together than _AngryCountResetTime extend the streak, and a longer gap
        // restarts it at 1. With reset 60 and the last hit at 100, a hit at 150 (gap 50) extends
        // the count, while a hit at 200 restarts it. On the first hit _lastHitTime is 0, and both
        // branches give a count of 1.
        if (nowTime - _lastHitTime > reset_count)
        {
            _hitCount = 1;
        }
        else
        {
            _hitCount ++;
        }
        // Deep sleep ends once the streak reaches |_hitCountForWakeup|, so a count of 3 needs
        // three hits, each within the reset window of the one before.
        if (_hitCount >= UnityEngine.Mathf.Abs (_hitCountForWakeup))
        {
            _isDeepSleep = false;
        }
        // Updated on every counted hit, so the window slides from one hit to the next.
        _lastHitTime = nowTime;

    }

    /// <summary>
    /// ぐっすりか
    /// </summary>
    public bool IsDeepSleep
    {
        get
        {
            return _isDeepSleep;
        }
    }

    //　親のマップ
    private MapObject _parentMapObject;
    //　ぐっすりしてるか
    private bool _isDeepSleep;
    //　起こしにいくのに何回ヒットする必要があるか
    private int _hitCountForWakeup;
    //　最後にヒットさせた時間
    private uint _lastHitTime;
    //　周期外でヒットさせた回数
    private int _hitCount;
    //　強制起こし
    private bool _forceWakeup;
    //　バスドラムに反応する時の揺れアニメの動く量
    private uint _bassAnimationTimer = 0;
    //　バスドラムに反応する時の揺れアニメの最大値
    private static readonly uint _maxBassAnimationTime = 10;
    //　起きてる間、出す演出
    private int? _spotLightGenId;



}
