/*
 * Defines state values for the boss, ghosts, items, Pac-Man and result characters; each enum
 * starts at kNone = 0 and numbers the rest in declaration order.
 */
namespace PCE2 {
    /// <summary>
    /// ボスの状態
    /// </summary>
    public enum BossState {
        kNone = 0,
        kNormal,
        kAttack,
        kDestruction,
        kBossAppearance,
        kBossExit,
        kFadeIn,
        kMoveSameMap,
        kMoveOtherMap,
        kGameWait,
        kGameEnd,
        /// <summary>
        /// kMax is 11, the count of states from kNone through kGameEnd.
        /// </summary>
        kMax,
    }

    /// <summary>
    /// ゴーストの状態
    /// </summary>
    public enum GhostState {
        kNone = 0,
        kNormal,
        kEatenHold,
        kNestLoop,
        kNestExit,
        kMergeTrainFly,
        kMergeTrainRun,
        kMergeTrainPassWall,
        kBlowOut,
        kEscapeTrain,
        kToAngry,
        kSerialEat2D,
        kSerialEat3D,
        kSerialEat3DSp,
        kMoveSameMap,
        kMoveSameMapAdd,
        kMoveSameMapDel,
        kMoveOtherMap,
        kMoveOtherMapAdd,
        kMoveOtherMapDel,
        kFindRoad,
        kEyeRun,
        kEyeNestEnter,
        kEyeNestEnterHome,
        kEyePassWall,
        kReturnNestWarp,
        kReturnNestFly,
        kGetOutNestFly,
        kDestruction,
        kBossAppearance,
        kBossExit,
        kGameWait,
        kGameEnd,
        /// <summary>
        /// kMax is 33 here; values are local to each enum, so GhostState.kMoveSameMap (14) differs
        /// from BossState.kMoveSameMap (7), and a cast between these enums does not match states by
        /// name.
        /// </summary>
        kMax,
    }

    /// <summary>
    /// アイテムの状態
    /// </summary>
    public enum ItemState {
        /// <summary>
        /// Unlike BossState and GhostState, ItemState has no kMax entry.
        /// </summary>
        kNone = 0,
        kNormal,
        kAppear,
        kBlowOut,
        kGameWait,
        kGameEnd,
    }

    /// <summary>
    /// パックマンの状態
    /// </summary>
    public enum PacmanState {
        /// <summary>
        /// PacmanState also has no kMax entry; its last state, kGameClear, is 16.
        /// </summary>
        kNone = 0,
        kNormal,
        kDead,
        kResurrection,
        kSerialEat2D,
        kSerialEat3D,
        kSerialEat3DSp,
        kBombJump,
        kGimmickJump,
        kMoveSameMap,
        kMoveOtherMap,
        kDestruction,
        kBossAppearance,
        kBossExit,
        kGameWait,
        kGameEnd,
        kGameClear,
    }

    /// <summary>
    /// リザルトキャラの状態
    /// </summary>
    public enum ResultCharaState {
        kNone = 0,
        kNormal,
    }
}
