/*
 * Defines 16-bit attribute flags for boss, ghost, item and result-character states; in each,
 * Normal is bit 0x8000 and All sets all 16 bits, named or not.
 */
namespace PCE2 {
    /// <summary>
    /// ボスの状態属性
    /// </summary>
    [System.Flags]
    public enum BSAtr {
        None        = 0x0000,
        Normal      = 0x8000,
        All         = 0xffff,
    }

    /// <summary>
    /// ゴーストの状態属性
    /// </summary>
    [System.Flags]
    public enum GSAtr {
        None        = 0x0000,
        /// <summary>
        /// None is 0, so masking any value with None yields zero and cannot test for a set bit.
        /// </summary>
        HitCheck    = 0x0001,   // 当たり判定
        EatCheck    = 0x0002,   // 食べられ判定
        Medama      = 0x0004,   // 目玉
        InField     = 0x0008,   // フィールド内
        TrainTgt    = 0x0010,   // トレイン対象
        MoveMap     = 0x0020,   // マップ移動
        Exit        = 0x0040,   // 退場
        Freeze      = 0x0080,   // 停止
        Slow        = 0x0100,   // 減速
        InNest      = 0x0200,   // ネスト内
        Merge       = 0x0400,   // 合流
        EnableMerge = 0x0800,   // 合流可能
        EatCand     = 0x1000,   // 食べられ候補
        Normal      = 0x8000,
        All         = 0xffff,
    }

    /// <summary>
    /// アイテムの状態属性
    /// </summary>
    [System.Flags]
    public enum ISAtr {
        None        = 0x0000,
        /// <summary>
        /// EatCheck and Exit reuse the GSAtr bits 0x0002 and 0x0040, so these flags keep the same
        /// positions across types.
        /// </summary>
        EatCheck    = 0x0002,
        Exit        = 0x0040,
        Normal      = 0x8000,
        All         = 0xffff,
    }

    /// <summary>
    /// リザルトキャラの状態属性
    /// </summary>
    [System.Flags]
    public enum RCSAtr {
        None        = 0x0000,
        EatCheck    = 0x0002,
        Exit        = 0x0040,
        Normal      = 0x8000,
        All         = 0xffff,
    }
}
