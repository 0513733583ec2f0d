namespace PCE2.Ghost.Animation {
    /// <summary>
    /// ゴーストアイテムのリスト
    /// </summary>
    public enum GhostItemAnimationList {
        /// <summary>
        /// Walk is 0, the only entry.
        /// </summary>
        Walk,       // 移動
    }
}
