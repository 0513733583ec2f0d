namespace PCE2.Ghost.Animation {
    /// <summary>
    /// ゴースト共通アニメーションリスト
    /// </summary>
    public enum GhostCommonAnimationList {
        /// <summary>
        /// Same order and values as GhostCommonActionList (0 to 13). Keep the two enums in step.
        /// </summary>
        Angry_01,               // 怒り01
        Angry_02,               // 怒り02
        Angry_03,               // 怒り03
        Angry_04,               // 怒り04
        Angry_05,               // 怒り05
        Angry_06,               // 怒り06
        Angry_07,               // 怒り07
        Angry_08,               // 怒り08
        Angry_09,               // 怒り09
        Angry_10,               // 怒り10

        AirLaunch_01,           // 射出01
        AirLaunch_02,           // 射出02
        AirLaunch_03,           // 射出03
        AirLaunch_04,           // 射出04
    }
}
