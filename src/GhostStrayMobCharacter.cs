/*
 * Obstacle-style ghost built on the stray ghost. It starts in a no-move kNone state and uses a
 * smaller table without nest, eye or map-move states. Its territory point is set from outside and
 * not derived from the map. Map-move messages send it out (blow-out) and the matching End messages
 * return it to kNormal. Being eaten makes it leave rather than head for the nest.
 */
using UnityEngine;
using PCE2;



// 文字が書かれた柵などの障害物用のキャラクター.
public class GhostStrayMobCharacter : GhostStrayCharacter {
    public GhostStrayMobCharacter(int id) : base(id) {
        _ghostStateController = new GhostStateController(typeof(StateGhostNoMove));
        _ghostStateController.SetupStateTable(_StateTable, false);
        // kNone replaces the base class's kGameWait request, so this object starts idle.
        _ghostStateController.SetNextState(GhostState.kNone);  // このキャラクター用のステートに変更する.
        _ghostStateController.SetCharacter(this);
    }

    /// <summary>
    /// kNormal and kFindRoad lack MoveMap, and no state has InNest, so state checks that use these
    /// flags work differently than in the base table.
    /// </summary>
    private static readonly GhostStatePair[] _StateTable = {
        new GhostStatePair(GhostState.kNone,            new GhostStateParam(typeof(StateGhostNoMove),            GSAtr.None)),

        new GhostStatePair(GhostState.kNormal,          new GhostStateParam(typeof(StateGhostNormal),            GSAtr.HitCheck | GSAtr.EatCheck | GSAtr.InField | GSAtr.Freeze | GSAtr.Normal)),
        new GhostStatePair(GhostState.kBlowOut,         new GhostStateParam(typeof(StateGhostBlowOut),           GSAtr.Medama | GSAtr.Exit)),

        new GhostStatePair(GhostState.kFindRoad,        new GhostStateParam(typeof(StateGhostFindRoad),          GSAtr.InField | GSAtr.EatCand)),

        new GhostStatePair(GhostState.kDestruction,     new GhostStateParam(typeof(StateGhostBossDestruction),   GSAtr.None)),
        new GhostStatePair(GhostState.kBossAppearance,  new GhostStateParam(typeof(StateGhostBossAppearance),    GSAtr.None)),
        new GhostStatePair(GhostState.kBossExit,        new GhostStateParam(typeof(StateGhostBossExit),          GSAtr.None)),

        new GhostStatePair(GhostState.kGameWait,        new GhostStateParam(typeof(StateGhostGameWait),          GSAtr.None)),
        new GhostStatePair(GhostState.kGameEnd,         new GhostStateParam(typeof(StateGhostGameEnd),           GSAtr.None))
    };



    /// <summary>
    /// Returned by GetTerritoryPos, which feeds the roaming target and the doubled flee target. It
    /// stays at the origin until SetTerritoryPos is called.
    /// </summary>
    private Vector3 _territoryPos = Vector3.zero;



    ~GhostStrayMobCharacter() {
    }

    public override Vector3 GetTerritoryPos() {
        return _territoryPos;
    }

    /// <summary>
    /// The return values are the same as in the base: HitPacman gives 1 or 0, and Eaten always
    /// gives 0. Add and power-up messages only affect a normal ghost; otherwise they do nothing.
    /// </summary>
    public override int Notify(NotifyMessage msg, int param) {
        int  ret = 0;

        switch(msg) {
        case NotifyMessage.PacmanDead:
            break;  // 障害物はパックマンが死んだ際の挙動をしない.

        case NotifyMessage.HitPacman:
            ret = HitPacman((Direction.DIR)param) ? 1 : 0;
            break;

        case NotifyMessage.Eaten:
            ret = Eaten(param > 0 ? true : false) ? 1 : 0;  // パラメーターが 0 より大きい場合は連続食い判定.
            break;

        case NotifyMessage.MoveSameMap:
            // Start and Del messages, on the same map or another, all end in blow-out.
            StateCtrl.SetNextState(GhostState.kBlowOut);
            break;

        case NotifyMessage.MoveSameMapAdd:
            break;  // 排出する到着ポイントが追加された場合は何もしない.

        case NotifyMessage.MoveSameMapDel:
            StateCtrl.SetNextState(GhostState.kBlowOut);
            break;

        case NotifyMessage.MoveSameMapEnd:
            // Both End messages put the object straight back into kNormal, without road-finding or
            // the nest loop.
            StateCtrl.SetNextState(GhostState.kNormal);
            break;

        case NotifyMessage.MoveOtherMap:
            StateCtrl.SetNextState(GhostState.kBlowOut);
            break;

        case NotifyMessage.MoveOtherMapAdd:
            break;  // 排出する到着ポイントが追加された場合は何もしない.

        case NotifyMessage.MoveOtherMapDel:
            StateCtrl.SetNextState(GhostState.kBlowOut);
            break;

        case NotifyMessage.MoveOtherMapEnd:
            StateCtrl.SetNextState(GhostState.kNormal);
            break;

        case NotifyMessage.StartPowerUp:
            if(StateCtrl.CheckStateAttr(GSAtr.Normal)) {
                TurnReverse();  // 逆方向に方向 転換.
            }
            break;

        case NotifyMessage.Destruction:
            StateCtrl.SetNextState(GhostState.kDestruction);
            break;

        case NotifyMessage.BossAppearance:
            StateCtrl.SetNextState(GhostState.kBossAppearance);
            break;

        case NotifyMessage.BossExit:
            StateCtrl.SetNextState(GhostState.kBossExit);
            break;

        case NotifyMessage.GameWait:
            StateCtrl.SetNextState(GhostState.kGameWait);
            break;

        case NotifyMessage.GameEnd:
            StateCtrl.SetNextState(GhostState.kGameEnd);
            break;
        }

        return ret;
    }

    public void SetTerritoryPos(Vector3 pos) {
        _territoryPos = pos;
    }

    /// <summary>
    /// The base Eaten is private, so this class has its own. Unlike the base, it does not change
    /// _eatenCnt or the nest cause.
    /// </summary>
    private bool Eaten(bool serial = false) {
        PlayInfo.ExtendPowerup(TuningGhost._addIjikeTimeByLeader);  // リーダー車両（頭）は、最終形態タイマーが増える.
        PlayInfo.ScoreMng.NotifyEatGhost(serial, GetObjType(), Pos, false, false);
        // 障害物はゴーストハウスには戻らず、出て行くようにする.
        StateCtrl.SetNextState(GhostState.kBlowOut);
        QuestController.NotifyEatIjikeGhost();
        return false;
    }
}
