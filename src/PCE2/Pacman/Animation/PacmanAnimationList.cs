namespace PCE2.Pacman.Animation {
    /// <summary>
    /// 各アニメ一覧
    /// </summary>
    public enum PacmanAnimationList {
        /// <summary>
        /// WalkStop to Walk_2 are 0 to 3, which puts Jump at 4 and Die at 5.
        /// </summary>
        WalkStop,               // 停止
        Walk_0,                 // 移動
        Walk_1,                 // 移動
        Walk_2,                 // 移動
        Jump,                   // ジャンプ
        Die,                    // やられた

        // マップ移動演出
        GalagaMoveMap01,        // ギャラガマップ移動01
        /// <summary>
        /// GalagaMoveMap01 is 6 and DigDugMoveMap01 is 11.
        /// </summary>
        GalagaMoveMap02,        // ギャラガマップ移動02
        GalagaMoveMap03,        // ギャラガマップ移動03
        GalagaMoveMap04,        // ギャラガマップ移動04
        GalagaMoveMap05,        // ギャラガマップ移動05

        DigDugMoveMap01,        // ディグダグマップ移動01
        DigDugMoveMap02,        // ディグダグマップ移動02
        DigDugMoveMap03,        // ディグダグマップ移動03
        DigDugMoveMap04,        // ディグダグマップ移動04
        DigDugMoveMap05,        // ディグダグマップ移動05
    }
}
