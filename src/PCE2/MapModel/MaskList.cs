namespace PCE2.MapModel {
    /// <summary>
    /// マスクのリスト
    /// </summary>
    public enum MaskList {
        /// <summary>
        /// Corner is 0, the only entry.
        /// </summary>
        Corner = 0,
    }
}
