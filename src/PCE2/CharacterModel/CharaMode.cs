namespace PCE2.CharacterModel {
    /// <summary>
    /// リソース再利用の為のモード変更
    /// </summary>
    public enum CharaMode {
        /// <summary>
        /// Explicit values 0 to 5. These stay fixed even if the entries are reordered.
        /// </summary>
        ModeInit    =0,     // 初期化
        Mode2D      =1,     // 2D表示
        Mode3D      =2,     // 3D表示
        ModeVisible =3,     // 表示
        ModeHide    =4,     // 非表示
        NoModel     =5,     // モデル無し
    }
}
