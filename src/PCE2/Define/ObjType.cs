namespace PCE2.Define {

    /// <summary>
    /// オブジェクトの種類
    /// </summary>
    public enum ObjType {
        /// <summary>
        /// None is 0, the default for an unset field.
        /// </summary>
        None = 0,           // 不定
        Map,                // マップ
        Pacman,             // パックマン
        PacmanMinions,      // パックマン子分
        GhostLeader,        // ゴースト親分
        Stray,              // 放浪ゴースト
        MoveItem,           // 移動アイテム
        Sleep,              // 待機ゴースト
        Boss,               // ボス
        BossMinions,        // ボス子分
        Minions,            // 子分
        Train,              // トレイン
        OneUp,              // 1up
        Bomb,               // ばくだん
        Result,             // リザルト
        /// <summary>
        /// Equals 15, the number of object kinds above None included. Keep it last.
        /// </summary>
        Max,
    }
}
