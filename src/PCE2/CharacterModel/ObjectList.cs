namespace PCE2.CharacterModel {
    /// <summary>
    /// エサ定義
    /// </summary>
    public enum ObjectList {
        // クッキー
        Cookie,         // クッキー(小)
        /// <summary>
        /// Cookie 0, CookieEx 1, PCookie 2.
        /// </summary>
        CookieEx,       // クッキー(大)
        PCookie,        // パワークッキー
    }
}
