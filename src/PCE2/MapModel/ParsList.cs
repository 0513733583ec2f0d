namespace PCE2.MapModel {
    /// <summary>
    /// Aパーツのリスト
    /// </summary>
    public enum ParsList {
        /// <summary>
        /// Values 0 to 11 in declaration order. Most shapes come as an _a/_b pair.
        /// </summary>
        Corner_in = 0, // 内向きの角
        Corner_out_a,  // 外向きの角
        Corner_out_b,  // 外向きの角
        Filler,        // 埋め
        Horizon_a,     // 横向きの板
        Horizon_b,     // 横向きの板
        Nest_a,        // ネスト
        Nest_b,        // ネスト
        Terminate_a,   // パーツの終端
        Terminate_b,   // パーツの終端
        Vertical_a,    // 縦向きの板
        Vertical_b,    // 縦向きの板
    }
}
