/*
 * Shared base for the boss and its minions. Each subclass builds the state controller in its
 * constructor, and Update advances the inherited character logic and then that controller. Notify
 * turns game messages into state requests and maintains the attack count. CheckAttack and
 * CheckDestruction test conditions and raise Attack and Destruction through Notify. The attack
 * count blocks new attacks while it is above zero, and only the map-move-end messages clear it.
 * StorePosToModel pushes position, rotation and scale to the model.
 */
using UnityEngine;
using PCE2;

/// <summary>
/// ボスのキャラクター情報を管理する基底クラスです。
/// </summary>
public abstract class BossCharacterBase : CharacterObject
{
    // Bossを管理するステートコントローラ
    protected BossStateController _stateController = null;

    // アタック回数
    protected int _attackCount = 0;

    /// <summary>
    /// コンストラクタです
    /// </summary>
    public BossCharacterBase( int id ) : base(id)
    {
        _attackCount = 0;
        Scale = Vector3.one;
    }

    /// <summary>
    /// デストラクタです
    /// </summary>
    ~BossCharacterBase()
    {
    }

    /// <summary>
    /// 更新処理です
    /// </summary>
    public override void Update()
    {
        // 基底クラスの処理を呼ぶ
        base.Update();

        // ステートの更新を行います
        _stateController.Update();
    }

    /// <summary>
    /// オブジェクトの当たり判定マージンを返します
    /// </summary>
    public override float GetOffsetMargin()
    {
        // A fixed collision margin for every subclass that does not override this method.
        return 0.5f;
    }

    /// <summary>
    /// 通知を受け取る。
    /// </summary>
    public override int Notify( PCE2.NotifyMessage msg, int param = 0 )
    {
        // Notify always returns 0. Its effects are the requested state and the attack count.
        int ret = 0;

        switch( msg )
        {
        case PCE2.NotifyMessage.Attack:
            //前回攻撃時のアタック回数をセット
            _attackCount = param;
            // param becomes the new attack count. CheckAttack sends count+1, so the count stays
            // above zero while the attack runs and CheckAttack returns early.
            StateCtrl.SetNextState( PCE2.BossState.kAttack );
            break;
        case PCE2.NotifyMessage.Destruction:
            // 他の状態の場合には、状態を変更する	
            if( CurrState != PCE2.BossState.kDestruction ) {
                // A repeat Destruction message is ignored once the state is kDestruction, so
                // repeated CheckDestruction hits do not restart that state.
                StateCtrl.SetNextState(PCE2.BossState.kDestruction);
            }
            break;
        case PCE2.NotifyMessage.BossAppearance:
            // ボス登場
            StateCtrl.SetNextState( PCE2.BossState.kBossAppearance );
            break;
        case PCE2.NotifyMessage.BossExit:
            // ボス退場
            StateCtrl.SetNextState(PCE2.BossState.kBossExit);
            break;
        case PCE2.NotifyMessage.FadeIn:
            // フェードイン
            StateCtrl.SetNextState(PCE2.BossState.kFadeIn);
            break;
        case PCE2.NotifyMessage.MoveSameMap:
            // 同じマップ移動開始
            StateCtrl.SetNextState(PCE2.BossState.kMoveSameMap);
            break;
        case PCE2.NotifyMessage.MoveSameMapEnd:
            // 同じマップ移動完了
            _attackCount = 0;
            // Clearing the count here is what lets CheckAttack start another attack after the boss
            // has moved.
            StateCtrl.SetNextState(PCE2.BossState.kNormal);
            break;
        case PCE2.NotifyMessage.MoveOtherMap:
            // 違うマップ移動開始
            StateCtrl.SetNextState(PCE2.BossState.kMoveOtherMap);
            break;
        case PCE2.NotifyMessage.MoveOtherMapEnd:
            // 違うマップ移動完了
            _attackCount = 0;	// 一応初期化しておく
            StateCtrl.SetNextState(PCE2.BossState.kNormal);
            break;
        case PCE2.NotifyMessage.GameWait:
            // GAME_WAIT
            StateCtrl.SetNextState( PCE2.BossState.kGameWait );
            break;
        // GameEnd is accepted but changes neither the state nor the count.
        case PCE2.NotifyMessage.GameEnd:
            // GAME_END
            break;
        }

        return ret;
    }
    /// <summary>
    /// 通知を受け取る。
    /// </summary>
    public override int NotifyBossDemo( NotifyMessageBossAppear msg, int param )
    {
        // Boss demo messages skip Notify and go straight to the state controller.
        return StateCtrl.NotifyBossDemo(msg,param);
    }
    /// <summary>
    /// 通知を受け取る。
    /// </summary>
    public override int NotifyBossDemo(NotifyMessageBossExit msg, int param)
    {
        return StateCtrl.NotifyBossDemo(msg, param);
    }

    /// <summary>
    /// モデルに位置の情報を登録する。
    /// </summary>
    protected override void StorePosToModel()
    {
        if( _model != null )
        {
            _model.Position = this.Pos;
			
            // 回転量
            if(_isModelQuatSet) {
                // An explicit quaternion takes priority over a direction vector. With neither set,
                // the model chooses its own direction.
                _model.SetRotationQuaternion(_modelQuat);
            }
            else if(_isModelRotSet) {
                _model.SetRotationDir(_modelRot);
            }
            else {
				_model.SetModelDir();
            }

            ModelScale = ( Scale.Equals(Vector3.one) ? Vector3.one : Scale );
            // The quaternion flag is cleared on every call, so a quaternion rotation lasts one
            // update unless it is set again. The direction flag is not cleared here.
            _isModelQuatSet = false;
        }
    }
    //各関節を揺らす処理
    public Vector3 GetCycleOffset(int cnt, Vector3 cycleTime, float cycleRange)
    {
        // Each axis is sin(2π·(cnt mod period)/period)·cycleRange, and a zero period gives 0 on
        // that axis. Example: cnt 75 with period 60 gives 75 mod 60 = 15, then 15/60 = 0.25, and
        // sin(π/2) = 1, so that axis equals cycleRange.
        Vector3 offset = new Vector3(cycleTime.x != 0.0f? Mathf.Sin( cnt % (int)cycleTime.x / cycleTime.x * Mathf.PI * 2.0f ):0.0f,
                                     cycleTime.y != 0.0f ? Mathf.Sin(cnt % (int)cycleTime.y / cycleTime.y * Mathf.PI * 2.0f) : 0.0f,
                                     cycleTime.z != 0.0f ? Mathf.Sin(cnt % (int)cycleTime.z / cycleTime.z * Mathf.PI * 2.0f) : 0.0f) 
                                     * cycleRange;
        return offset;
    }
    //ノーミス演出の状態を返す
    private bool IsPerfect()
    {
        // True when PlayInfo.GetBossResult() is 3 or more.
        bool ret = (PlayInfo.GetBossResult() >= 3);
        return ret;
    }

    /// <summary>
    /// 攻撃可能か調べる
    /// </summary>
    public virtual bool CheckAttack()
    {
        bool ret = false;

        // 前回の攻撃アタックを終了していない場合
        if (_attackCount>0)
        {
            // A nonzero count means an attack is still counted as running, so no new one starts.
            return false;
        }

        // マップを取得
        MapObject map = GameFw.GetCurrentMapObj();
        if (map == null)
        {
            return false;
        }

        //アタック回数によるCookie獲得率を取得
        GameTuningParamMap tuning = PlayInfo.GetTuningParamMap(-1);
        // _attackCount is passed by ref, so this tuning lookup may overwrite it before the Attack
        // notification uses it.
        tuning.GetBossAttackEatCookieRate(ref _attackCount);

        // チータス発生位置選択チェック 食べた個数が達成したら攻撃開始
        if (map.IsAppearFruit())
        {
            // Notify stores _attackCount+1 as the new count. For example, 0 after the lookup
            // becomes 1, and that blocks this check until a move-end message sets the count back
            // to zero.
            Notify( PCE2.NotifyMessage.Attack, _attackCount+1 );
        }

        return ret;
    }
    
    /// <summary>
    /// ゲーム失敗状態に遷移可能か調べる
    /// </summary>
    public virtual bool CheckDestruction(int remainTime)
    {
        bool ret = false;

        AnimationSettingParam setting = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
        // Triggers when the remaining time falls to the destroy time minus the maze time. Example:
        // 600 and 120 give a threshold of 480, so a remainTime of 480 or less requests
        // destruction.
        if (remainTime <= setting._BossDestroyTime-setting._BossDestroyMazeTime)
        {
            Notify( PCE2.NotifyMessage.Destruction, 0 );
        }

        return ret;
    }

    /// <summary>
    /// ステートコントローラを返します。
    /// </summary>
    public BossStateController StateCtrl
    {
        get { return _stateController; }
    }

    /// <summary>
    /// 状態を返します
    /// </summary>
    public PCE2.BossState CurrState
    {
        // Reads through StateCtrl, so it needs the controller that a subclass constructor creates.
        get { return StateCtrl.CurrState; }
    }

    /// <summary>
    /// 前回攻撃アタック回数を返します
    /// </summary>
    public int AttackCount
    {
        get { return _attackCount; }
    }

    public Vector3 Scale
    {
        get; set;
    }
}
