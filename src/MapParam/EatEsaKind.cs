namespace MapParam {
    /// <summary> 食べられるエサのジャンル </summary>
    [System.Flags]
    public enum EatEsaKind {
        /// <summary>
        /// Flags. Bits 0x04 and 0x08 are not named here.
        /// </summary>
        kNothing        = 0b0000_0000,  // なにもなし

        kCookie         = 0b0000_0001,  // クッキー
        kPow            = 0b0000_0010,  // パワー
        kFruit          = 0b0001_0000,  // フルーツ
        kSpPow          = 0b0010_0000,  // スーパーパワー

        /// <summary>
        /// 0xFF sets all low eight bits. This covers every kind above plus the unnamed bits.
        /// </summary>
        kAll            = 0b1111_1111,
    }
}
