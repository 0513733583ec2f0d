namespace PCE2.Model.Animation {
    /// <summary>
    /// マップ移動専用のアクションリスト
    /// </summary>
    public enum MoveMapActionList {
        // 通常
        SmallMoveMap_01,        // 小マップ移動1
        /// <summary>
        /// SmallMoveMap is 0 to 3, LargeMoveMap is 4 to 13, and BossLargeMoveMap is 14 to 17. These
        /// match the first 18 values of OtherAnimationList.
        /// </summary>
        SmallMoveMap_02,        // 小マップ移動2
        SmallMoveMap_03,        // 小マップ移動3
        SmallMoveMap_04,        // 小マップ移動4

        LargeMoveMap_01,        // 大マップ移動1
        LargeMoveMap_02,        // 大マップ移動2
        LargeMoveMap_03,        // 大マップ移動3
        LargeMoveMap_04,        // 大マップ移動4
        LargeMoveMap_05,        // 大マップ移動5
        LargeMoveMap_06,        // 大マップ移動6
        LargeMoveMap_07,        // 大マップ移動7
        LargeMoveMap_08,        // 大マップ移動8
        LargeMoveMap_09,        // 大マップ移動9
        LargeMoveMap_10,        // 大マップ移動10

        // ボスマップ
        BossLargeMoveMap_01,    // ボスマップ移動１
        BossLargeMoveMap_02,    // ボスマップ移動２
        BossLargeMoveMap_03,    // ボスマップ移動３
        BossLargeMoveMap_04,    // ボスマップ移動４
    }
}
