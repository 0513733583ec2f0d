namespace PCE2.Pacman.Animation {
    /// <summary>
    /// パックマンの共通アクションリスト
    /// </summary>
    public enum PacmanCommonActionList {
        /// <summary>
        /// Same order and values as PacmanCommonAnimationList, 0 to 22.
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

        /// <summary>
        /// AirEating_01 to AirEating_08 are 14 to 21.
        /// </summary>
        AirEating_01,           // 空中食べ1
        AirEating_02,           // 空中食べ2
        AirEating_03,           // 空中食べ3
        AirEating_04,           // 空中食べ4
        AirEating_05,           // 空中食べ5
        AirEating_06,           // 空中食べ6
        AirEating_07,           // 空中食べ7
        AirEating_08,           // 空中食べ8

        AirLanding_01,          // 空中着地

        /// <summary>
        /// Equals 23, the number of common actions.
        /// </summary>
        MaxCommonAction,
    }
}
