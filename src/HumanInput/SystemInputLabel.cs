namespace HumanInput {
    /// <summary> システム用inputのラベル </summary>
    public enum SystemInputLabel {
        /// <summary>
        /// OK is 0. The values run in declaration order, so inserting a label renumbers every label
        /// after it.
        /// </summary>
        OK,
        CANCEL,
        PAUSE,
        SELECT,
        UP,                 // 上
        DOWN,               // 下
        LEFT,               // 左
        RIGHT,              // 右

        RSU,                // 右スティック上
        RSD,                // 右スティック下
        RSL,                // 右スティック左
        RSR,                // 右スティック右

        L1,                 // 左1
        R1,                 // 右1
        L2,                 // 左2
        R2,                 // 右2
        L3,                 // 左アナログ押し込み
        R3,                 // 右アナログ押し込み
        RU,
        RL,
        SHIFT,

        /// <summary>
        /// Implicitly 21, the number of system labels above. Keep it last.
        /// </summary>
        SYSTEM_INPUT_LABEL_NUM,
    }
}
