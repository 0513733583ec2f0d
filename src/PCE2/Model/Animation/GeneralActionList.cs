namespace PCE2.Model.Animation {
    /// <summary>
    /// 各キャラクターのアクションリスト
    /// </summary>
    public enum GeneralActionList {
        // 共通
        BossDemo_01,            // ボス戦デモ01
        /// <summary>
        /// BossDemo_01 to BossDemo_10 are 0 to 9. In OtherAnimationList the same names are 18 to
        /// 27, so convert between the two by name or by an offset of 18, not by a direct cast.
        /// </summary>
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
        /// General_01 to General_10 are 10 to 19. In OtherAnimationList they are 28 to 37, also an
        /// offset of 18.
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
