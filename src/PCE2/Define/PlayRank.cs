namespace PCE2.Define {
    /// <summary>
    /// プレイランクの定義
    /// </summary>
    public enum PlayRank {
        /// <summary>
        /// None is -1, outside the rank range. The ranks run S = 0 to E = 5.
        /// </summary>
        None = -1,
        S,
        A,
        B,
        C,
        D,
        E,

        /// <summary>
        /// Equals 6, the number of real ranks.
        /// </summary>
        Max,
        SS = -2,    // Sより上 (GetScoreAttackRankはSSを返さない)
    }
}
