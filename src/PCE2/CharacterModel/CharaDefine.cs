namespace PCE2.CharacterModel {
    /// <summary>
    /// CharaModel定義
    /// </summary>
    public enum CharaDefine {
        /// <summary>
        /// Values 0 to 5 in declaration order.
        /// </summary>
        Character =0,       // パックマン・ゴースト関係
        Item,               // ドロップアイテム
        Cookie,             // クッキー関係
        Fruits,             // フルーツ
        Effect,             // エフェクト
        Light,              // ライト
        /// <summary>
        /// Equals 6, the number of categories above. Add new categories before it.
        /// </summary>
        MaxDefine,          // 定義数
    }

}
