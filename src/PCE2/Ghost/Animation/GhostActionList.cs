namespace PCE2.Ghost.Animation {
    /// <summary>
    /// オバケのアクションリスト
    /// </summary>
    public enum GhostActionList {
        /// <summary>
        /// WakeUp 0 to Angry 3.
        /// </summary>
        WakeUp,                     // 起動
        Sleep,                      // 待機
        Jump,                       // ジャンプ
        Angry,                      // 怒り
    }
}
