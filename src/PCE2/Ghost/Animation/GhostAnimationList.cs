namespace PCE2.Ghost.Animation {
    public enum GhostAnimationList {
        /// <summary>
        /// The walk directions are 0 to 4. This order differs from GhostActionList, where WakeUp is
        /// 0, so the two enums cannot be cast into each other.
        /// </summary>
        WalkDown,   // 移動(下)
        WalkLeft,   // 移動(左)
        WalkRight,  // 移動(右)
        WalkUp,     // 移動(上)
        WalkStop,   // 移動(停止)

        Jump,       // ジャンプ
        Sleep,      // 待機
        ChangeToAngry, // 怒り遷移
        WakeUp,     // 起動
    }
}
