namespace PCE2.Model.Animation {
    /// <summary>
    /// その他に登録してあるアニメーションリスト
    /// </summary>
    public enum OtherAnimationList {
        /// <summary>
        /// The first 18 entries (0 to 17) follow MoveMapActionList's order and values.
        /// </summary>
        SmallMoveMap_01,        // 小マップ移動1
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

        BossLargeMoveMap_01,    // ボスマップ移動１
        BossLargeMoveMap_02,    // ボスマップ移動２
        BossLargeMoveMap_03,    // ボスマップ移動３
        BossLargeMoveMap_04,    // ボスマップ移動４

        /// <summary>
        /// BossDemo_01 is 18. This block is GeneralActionList offset by 18.
        /// </summary>
        BossDemo_01,            // ボス戦デモ01
        BossDemo_02,            // ボス戦デモ02
        BossDemo_03,            // ボス戦デモ03
        BossDemo_04,            // ボス戦デモ04
        BossDemo_05,            // ボス戦デモ05
        BossDemo_06,            // ボス戦デモ06
        BossDemo_07,            // ボス戦デモ07
        BossDemo_08,            // ボス戦デモ08
        BossDemo_09,            // ボス戦デモ09
        BossDemo_10,            // ボス戦デモ10

        /// <summary>
        /// General_01 is 28 and General_10 is 37.
        /// </summary>
        General_01,             // 汎用01
        General_02,             // 汎用02
        General_03,             // 汎用03
        General_04,             // 汎用04
        General_05,             // 汎用05
        General_06,             // 汎用06
        General_07,             // 汎用07
        General_08,             // 汎用08
        General_09,             // 汎用09
        General_10,             // 汎用10
    }
}
