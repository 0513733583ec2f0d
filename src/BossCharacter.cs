/*
 * Runs the main boss: a state controller with a fixed table of boss states, the boss model and
 * offscreen camera, fly-away positions relative to the boss, and throttling of the bite sound
 * played when minions are eaten. The bite sound uses a list of EatMinionSeParam slots.
 * ResetEatBossMinionSeParam fills the list. PlayEatBossMinionSE then uses slot 0 for ordinary eats
 * and slots from 1 upward for eats with avator set. Each slot keeps its own last-play frame and
 * streak, so slots are throttled independently of each other.
 */
using UnityEngine;
using System.Collections.Generic;
using PCE2;
using PCE2.CharacterModel;

/// <summary>
/// Boss のキャラクター情報を管理するクラスです。
/// </summary>
public class BossCharacter : BossCharacterBase
{
    //吸い込み時の飛ばし設定位置
    public Vector3[] _FltAwayPos = new Vector3[2];

    /// <summary>
    /// Starts empty, and PlayEatBossMinionSE indexes into it, so ResetEatBossMinionSeParam must run
    /// with at least one slot before the first bite sound.
    /// </summary>
    private List<EatMinionSeParam> _eatMinionSe = new List<EatMinionSeParam>(4);

    // 骨を食べた時のSE用
    class EatMinionSeParam
    {
        /// <summary>
        /// Frame of this slot's last sound. It is 0 after Reset, so a first call at frame 20 or
        /// later also restarts the streak.
        /// </summary>
        public int _lastEatGhostSoundTime;
        public int _eatGhostSoundIndex;

        public EatMinionSeParam()
        {
            Reset();
        }

        /// <summary>
        /// Played in order as a streak grows. The counter stops at 8, so the last entry repeats for
        /// as long as the streak continues.
        /// </summary>
        static private SETagEnum.SETag[] GABU_LIST = new SETagEnum.SETag[]
        {
            SETagEnum.SETag.Boss_GhostEat1,
            SETagEnum.SETag.Boss_GhostEat2,
            SETagEnum.SETag.Boss_GhostEat3,
            SETagEnum.SETag.Boss_GhostEat4,
            SETagEnum.SETag.Boss_GhostEat5,
            SETagEnum.SETag.Boss_GhostEat6,
            SETagEnum.SETag.Boss_GhostEat7,
            SETagEnum.SETag.Boss_GhostEat8,
        };

        // 参照時間clear
        public void Reset()
        {
            _lastEatGhostSoundTime = 0;
            _eatGhostSoundIndex = 0;
        }

        // 骨食べる時のSE再生
        public bool PlaySe( GameObject model, bool avator=false )
        {
            int gameFrame = (int) Singleton<GlobalTimer>.Instance.GetFrameCount();
            // A sound plays only when more than 5 frames have passed since this slot's last sound
            // (10 with avator). Otherwise the method returns false and changes nothing. Example
            // for an ordinary eat: plays at frames 100, 106 and 112 use entries 0, 1 and 2. A call
            // at 104 returns false. A call at 140 (a gap of 28, which is 20 or more) restarts the
            // streak at entry 0.
            if (gameFrame - _lastEatGhostSoundTime > (avator?10:5))
            {
                if (gameFrame - _lastEatGhostSoundTime >= 20)
                { // 前回取得タイミングから20F越えたら連続取得カウントはリセットしておく
                    _eatGhostSoundIndex = 0;
                }
                // Increments first and then clamps, so the counter runs 1, 2 … 8 and stays at 8.
                // The table index is the counter minus 1.
                _eatGhostSoundIndex = Mathf.Clamp(++_eatGhostSoundIndex, 1, 8);
                
                _lastEatGhostSoundTime = gameFrame;

                int soundTableIndex = _eatGhostSoundIndex-1;
                soundTableIndex = Mathf.Max( soundTableIndex, 0 );
                soundTableIndex = Mathf.Min( soundTableIndex, (GABU_LIST.Length-1) );
                
                SingletonMonoBehaviour<SoundManager>.Instance.Play( GABU_LIST[soundTableIndex], model );
                // True tells PlayEatBossMinionSE that this slot handled the eat, so no further
                // slot is tried.
                return true;
            }
            
            return false;
        }
    }


    /// <summary>
    /// コンストラクタです
    /// </summary>
    public BossCharacter( int id ) : base(id)
    {
        // The controller is built with StateBossAppearance as its type argument and given this
        // class's table, and kGameWait is requested next. SetCharacter links it back to this boss.
        // BossCharacterBase.Update advances it on every frame.
        _stateController = new BossStateController(typeof(StateBossAppearance));
        _stateController.SetupStateTable(_StateTable, false);
        _stateController.SetNextState(BossState.kGameWait);

        _stateController.SetCharacter( this );
        
        // Only records the count. The slot list stays empty until ResetEatBossMinionSeParam fills
        // it.
        EatMinionSeSlot = 2;
    }

    /// <summary>
    /// ステートテーブル
    /// </summary>
    static private readonly BossStatePair[] _StateTable =
    {
        new BossStatePair(BossState.kNormal, new BossStateParam(typeof(StateBossNormal), BSAtr.Normal)),
        new BossStatePair(BossState.kAttack, new BossStateParam(typeof(StateBossAttack), BSAtr.None)),
        new BossStatePair(BossState.kDestruction, new BossStateParam(typeof(StateBossDestruction), BSAtr.None)),
        new BossStatePair(BossState.kBossAppearance, new BossStateParam(typeof(StateBossAppearance), BSAtr.None)),
        new BossStatePair(BossState.kBossExit, new BossStateParam(typeof(StateBossExit), BSAtr.None)),
        new BossStatePair(BossState.kFadeIn, new BossStateParam(typeof(StateBossFadeIn), BSAtr.None)),
        new BossStatePair(BossState.kMoveSameMap, new BossStateParam(typeof(StateBossMoveSameMap), BSAtr.None)),
        new BossStatePair(BossState.kMoveOtherMap, new BossStateParam(typeof(StateBossMoveOtherMap), BSAtr.None)),
        new BossStatePair(BossState.kGameWait, new BossStateParam(typeof(StateBossGameWait), BSAtr.None)),
        new BossStatePair(BossState.kGameEnd, new BossStateParam(typeof(StateBossGameEnd), BSAtr.None)),
    };

    /// <summary>
    /// デストラクタです
    /// </summary>
    ~BossCharacter()
    {
    }

    /// <summary>
    /// 更新処理です
    /// </summary>
    public override void Update()
    {
        // オブジェクトを更新します
        // 内部で ステートも更新しています
        base.Update();
    }

    /// <summary>
    /// 種別を返します。
    /// </summary>
    public override PCE2.Define.ObjType GetObjType()
    {
        return PCE2.Define.ObjType.Boss;
    }

    /// <summary>
    /// モデル生成処理です
    /// </summary>
    public override void SetupModel()
    {
        // モデルの生成を行います
        CharacterModelBase tmp = Singleton<BossModelManager>.Instance.Register( this._objId );
        _model = tmp as BossModel;

        // モデルの初期設定
        _model.SetMode( PCE2.CharacterModel.CharaMode.Mode3D );

        // その他、必要な設定を記述
        SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.OFFSCREEN_BOSS, true);
    }

    /// <summary>
    /// モデル破棄処理です
    /// </summary>
    public override void ReleaseModel()
    {
        // モデルの破棄を行います
        Singleton<BossModelManager>.Instance.UnregisterAll();

        // その他、必要な設定を記述
        SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.OFFSCREEN_BOSS, false);
    }

    /// <summary>
    /// モデルに位置の情報を登録する。
    /// </summary>
    protected override void StorePosToModel()
    {
        base.StorePosToModel();
    }
    /// <summary>
    /// 通知を受け取る。
    /// </summary>
    public override int Notify( PCE2.NotifyMessage msg, int param = 0 )
    {
        int ret = base.Notify( msg, param );

        return ret;
    }

    /// <summary>
    /// Returns a stored offset plus Pos. While PlayInfo.GetBossResult() is 1 or less, the offset
    /// alternates by ghost parity (ghostIdx 3 uses _FltAwayPos[1]). Above 1, every ghost uses
    /// _FltAwayPos[0]. ghostIdx must be non-negative, because a negative remainder indexes out of
    /// range.
    /// </summary>
    public Vector3 GetFlyAwayPos(int ghostIdx)
    {
        // ファイナル前は1箇所ずつなので0固定
        if (PlayInfo.GetBossResult() <= 1)
        {
            return _FltAwayPos[ghostIdx % 2] + Pos;
        }
        else
        {
            return _FltAwayPos[0] + Pos;
        }
    }

    // ボス食べる時の骨再生
    public void PlayEatBossMinionSE( GameObject model, bool avator=false )
    {
        // Ordinary eats try only slot 0. Eats with avator set try slots 1 up to
        // min(EatMinionSeSlot, list count) − 1, in order, and stop at the first slot whose
        // throttle allows a sound. Example with 3 slots: two avator eats on the same frame play
        // from slots 1 and 2, and a third eat on that frame is silent. With only 1 slot, avator
        // eats never make a sound.
        int start = avator ? 1 : 0; // アバター以外はslot0を使用
        int max = avator ? Mathf.Min(EatMinionSeSlot, _eatMinionSe.Count) : 1;
        for (int i = start; i < max; i++)
        {
            if (_eatMinionSe[i].PlaySe(model, avator))
            {
                break;
            }
        }
    }

    public void ResetEatBossMinionSeParam( int slot )
    {
        // Discards every slot's timing and streak and rebuilds the list with fresh slots. A slot
        // count of 0 or less leaves the list empty.
        _eatMinionSe.Clear();
        for (int i = 0; i < slot; i++)
        {
            _eatMinionSe.Add( new EatMinionSeParam() );
        }
        EatMinionSeSlot = slot;
    }

    public int EatMinionSeSlot
    {
        set; get;
    }
}
