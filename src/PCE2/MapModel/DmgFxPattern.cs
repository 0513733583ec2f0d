namespace PCE2.MapModel {
    /// <summary>
    /// 攻撃演出リスト
    /// </summary>
    public enum DmgFxPattern {
        /// <summary>
        /// Attack1st is 0 and Attack2nd is 1.
        /// </summary>
        Attack1st = 0,      // 攻撃演出1
        Attack2nd,          // 攻撃演出2
    }
}
