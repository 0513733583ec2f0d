namespace PCE2.Pacman.Animation {
    /// <summary>
    /// パックマンの共通アニメーション
    /// </summary>
    public enum PacmanCommonAnimationList {
        /// <summary>
        /// Same order as PacmanCommonActionList. Keep the two in step.
        /// </summary>
        SmallBomJump_01,        // 小サイズジャンプ1
        SmallBomJump_02,        // 小サイズジャンプ2

        MiddleBomJump_01,       // 中サイズジャンプ1
        MiddleBomJump_02,       // 中サイズジャンプ2

        LargeBomJump_01,        // 大サイズジャンプ1
        LargeBomJump_02,        // 大サイズジャンプ2

        SmallGimmickJump_01,    // 小サイズジャンプ1
        SmallGimmickJump_02,    // 小サイズジャンプ2

        MiddleGimmickJump_01,   // 中サイズジャンプ1
        MiddleGimmickJump_02,   // 中サイズジャンプ2

        LargeGimmickJump_01,    // 大サイズジャンプ1
        LargeGimmickJump_02,    // 大サイズジャンプ2

        AirLaunch_01,           // 射出1
        AirLaunch_02,           // 射出2

        AirEating_01,           // 空中食べ1
        AirEating_02,           // 空中食べ2
        AirEating_03,           // 空中食べ3
        AirEating_04,           // 空中食べ4
        AirEating_05,           // 空中食べ5
        AirEating_06,           // 空中食べ6
        AirEating_07,           // 空中食べ7
        AirEating_08,           // 空中食べ8

        /// <summary>
        /// AirLanding_01 is 22, the last entry.
        /// </summary>
        AirLanding_01,          // 空中着地
    }
}
