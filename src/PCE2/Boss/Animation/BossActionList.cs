namespace PCE2.Boss.Animation {
    /// <summary>
    /// None is -1, so the real actions start at 0 with Appearance and Wait ends at 9.
    /// </summary>
    public enum BossActionList {
        // General
        None = -1,                  // 何もしない

        Appearance,                 // 登場
        Attack1st,                  // 攻撃1段階目
        Attack2st,                  // 攻撃2段階目

        AttackBossStart,            // 攻撃開始
        AttackLast,                 // 攻撃終了
        Default,                    // デフォルト(idle)

        Defeating,                  // 倒された
        GameOver,                   // ゲームオーバー
        StageUpdate,                // ステージ更新
        Wait,                       // 待機
    }
}
