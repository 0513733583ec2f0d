namespace PCE2.Pacman.Animation {
    /// <summary>
    /// 該当ステージ固有のアクションリスト
    /// </summary>
    public enum PacmanExtraActionList {
        // マップ移動演出
        GalagaMoveMap01,        // ギャラガマップ移動01
        /// <summary>
        /// GalagaMoveMap01 is 0 here. The same names sit 2 higher in PacmanActionList and 6 higher
        /// in PacmanAnimationList.
        /// </summary>
        GalagaMoveMap02,        // ギャラガマップ移動02
        GalagaMoveMap03,        // ギャラガマップ移動03
        GalagaMoveMap04,        // ギャラガマップ移動04
        GalagaMoveMap05,        // ギャラガマップ移動05

        /// <summary>
        /// DigDugMoveMap01 is 5.
        /// </summary>
        DigDugMoveMap01,        // ディグダグマップ移動01
        DigDugMoveMap02,        // ディグダグマップ移動02
        DigDugMoveMap03,        // ディグダグマップ移動03
        DigDugMoveMap04,        // ディグダグマップ移動04
        DigDugMoveMap05,        // ディグダグマップ移動05
    }
}
