namespace PCE2.Pacman.Animation {
    /// <summary>
    /// パックマンのアクションリスト
    /// </summary>
    public enum PacmanActionList {
        // 通常
        Jump = 0,               // ジャンプ
        /// <summary>
        /// Jump is 0 and Die is 1. In PacmanAnimationList they are 4 and 5, so the two enums are
        /// not interchangeable by cast.
        /// </summary>
        Die,                    // やられた

        // マップ移動演出
        GalagaMoveMap01,        // ギャラガマップ移動01
        /// <summary>
        /// GalagaMoveMap01 is 2 here, 6 in PacmanAnimationList and 0 in PacmanExtraActionList.
        /// </summary>
        GalagaMoveMap02,        // ギャラガマップ移動02
        GalagaMoveMap03,        // ギャラガマップ移動03
        GalagaMoveMap04,        // ギャラガマップ移動04
        GalagaMoveMap05,        // ギャラガマップ移動05

        /// <summary>
        /// DigDugMoveMap01 is 7 here.
        /// </summary>
        DigDugMoveMap01,        // ディグダグマップ移動01
        DigDugMoveMap02,        // ディグダグマップ移動02
        DigDugMoveMap03,        // ディグダグマップ移動03
        DigDugMoveMap04,        // ディグダグマップ移動04
        DigDugMoveMap05,        // ディグダグマップ移動05
    }
}
