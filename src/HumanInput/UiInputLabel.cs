namespace HumanInput {
    /// <summary> UI用inputのラベル </summary>
    public enum UiInputLabel {
        /// <summary>
        /// Values run in order: the eight buttons are 0 to 7, the stick directions 8 to 15, and
        /// START 16 to CANCEL 25.
        /// </summary>
        LU,     // 左上
        LD,     // 左下
        LL,     // 左左
        LR,     // 左右
        RU,     // 右上
        RD,     // 右下
        RL,     // 右左
        RR,     // 右右

        LSU,        // 左上(スティック)
        LSD,        // 左下(スティック)
        LSL,        // 左左(スティック)
        LSR,        // 左右(スティック)
        RSU,        // 右上(スティック)
        RSD,        // 右下(スティック)
        RSL,        // 右左(スティック)
        RSR,        // 右右(スティック)

        START,          // スタート
        SELECT,         // セレクト
        L1,             // 左1
        R1,             // 右1
        L2,             // 左2
        R2,             // 右2
        L3,             // 左アナログ押し込み
        R3,             // 右アナログ押し込み
        OK,             // OK
        CANCEL,         // Cancel
        /// <summary>
        /// Implicitly 26, the number of UI labels above. Keep it last.
        /// </summary>
        UI_INPUT_LABEL_NUM,
    }
}
