namespace PCE2.MapModel {
    /// <summary>
    /// 壊れたブロックのリスト
    /// </summary>
    public enum BreakList {
        /// <summary>
        /// LShape is 0 and Straight is 1.
        /// </summary>
        LShape = 0,
        Straight,
    }
}
