namespace PCE2.MapModel {
    /// <summary>
    /// マップ定義リスト
    /// </summary>
    public enum MapAssetDefine {
        /// <summary>
        /// Values 0 to 7 in declaration order.
        /// </summary>
        Parts = 0,      // パーツ
        Pattern,        // 装飾
        Effect,         // エフェクト
        Light,          // 壁発光
        DmgFx,          // ダメージエフェクト
        Setting,        // 設定
        Mask,           // マスク
        Break,          // 壊れた装飾
        /// <summary>
        /// Equals 8, the number of map asset categories. Add new ones before it.
        /// </summary>
        MaxDefine,
    }
}
