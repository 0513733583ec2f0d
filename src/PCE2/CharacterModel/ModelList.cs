namespace PCE2.CharacterModel {
    /// <summary>
    /// キャラクター定義
    /// </summary>
    public enum ModelList {
        // キャラクター
        Pacman,         // パックマン
        /// <summary>
        /// Implicit values follow Pacman = 0: Akabei 1, Aosuke 2, Pinky 3, Guzuta 4, Midori 5. This
        /// order differs from MapCharacter, where PINKY comes before AOSUKE.
        /// </summary>
        Akabei,         // あかべえ
        Aosuke,         // あおすけ
        Pinky,          // ぴんきー
        Guzuta,         // ぐずた
        Midori,         // みどり
        // トレイン
        AkabeiTrain,    // あかべえ(トレイン)
        /// <summary>
        /// The train variants continue the numbering at 6 to 9.
        /// </summary>
        AosukeTrain,    // あおすけ(トレイン)
        PinkyTrain,     // ぴんきー(トレイン)
        GuzutaTrain,    // ぐずた(トレイン)
        // アイテム
        ItemGhost,      // ゴースト
        /// <summary>
        /// ItemGhost is 10 and ItemBomb is 11.
        /// </summary>
        ItemBomb,       // ばくだん
    }
}
