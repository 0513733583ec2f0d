namespace PCE2.Model.Animation {
    /// <summary>
    /// アニメーションのレイヤー番号
    /// </summary>
    public enum AnimationLayer
    {
        /// <summary>
        /// None is -1, outside the real layers. Walk is layer 0.
        /// </summary>
        None    =-1,                // 不定

        Walk    = 0,                // 移動
        Action,                     // 専用アクション
        MoveMap,                    // マップ移動演出用

        /// <summary>
        /// Equals 3, the number of real layers.
        /// </summary>
        LayerMax,                   // 最大値
    }
}
