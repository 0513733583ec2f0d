namespace PCE2.Ghost.Animation {
    /// <summary>
    /// ゴースト共通アクションリスト
    /// </summary>
    public enum GhostCommonActionList {
        /// <summary>
        /// Angry_01 to Angry_10 are 0 to 9, and AirLaunch_01 to AirLaunch_04 are 10 to 13. The
        /// order matches GhostCommonAnimationList.
        /// </summary>
        Angry_01,       // 怒り01
        Angry_02,       // 怒り02
        Angry_03,       // 怒り03
        Angry_04,       // 怒り04
        Angry_05,       // 怒り05
        Angry_06,       // 怒り06
        Angry_07,       // 怒り07
        Angry_08,       // 怒り08
        Angry_09,       // 怒り09
        Angry_10,       // 怒り10

        AirLaunch_01,   // 射出01
        AirLaunch_02,   // 射出02
        AirLaunch_03,   // 射出03
        AirLaunch_04,   // 射出04

        /// <summary>
        /// Equals 14, the number of common actions.
        /// </summary>
        MaxCommonAction, // 最大数
    }
}
