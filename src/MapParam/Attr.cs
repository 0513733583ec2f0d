namespace MapParam {
    /// <summary> 各キャラの移動可不可、イベント進行を伴うギミック等の発生状況 </summary>
    [System.Flags]
    public enum Attr {
        /// <summary>
        /// Flags. Each attribute is its own bit (1 to 0x100), so one tile can hold several at once,
        /// for example kPacmanCanWalk | kGhostCanWalk = 0x11.
        /// </summary>
        kNothing        = 0b00_0000_0000,   // なにもなし
        kPacmanCanWalk  = 0b00_0000_0001,   // パックマン移動可能
        kPacmanCanEat   = 0b00_0000_0010,   // パックマンエサ食い可能
        kPacmanWarpX    = 0b00_0000_0100,   // パックマンワープ(横)
        kPacmanWarpY    = 0b00_0000_1000,   // パックマンワープ(縦)
        kGhostCanWalk   = 0b00_0001_0000,   // おばけ移動可能
        kGhostSlow      = 0b00_0010_0000,   // おばけ減速地帯
        kGhostNoEntry   = 0b00_0100_0000,   // おばけ進入不可
        kGhostNest      = 0b00_1000_0000,   // おばけネスト
        /// <summary>
        /// 0b01_0000_0000 = 0x100, the highest bit in use.
        /// </summary>
        kGhostCanLanding= 0b01_0000_0000,   // おばけ着地可能
    }
}
