namespace PCE2.MapData {
    /// <summary> マップキャラクター/エサ </summary>
    public enum MapCharacter {
        /// <summary>
        /// Character codes start at 0x80, and the ghosts are 0x80 + offset. AKABEI = 0x90 and
        /// MIDORI_DEEP = 0x97. PINKY comes before AOSUKE here.
        /// </summary>
        NOTHING			= 0x00,         // キャラ
        PACMAN			= 0x80,
        AKABEI			= 0x80 + 0x10,
        PINKY			= 0x80 + 0x11,
        AOSUKE			= 0x80 + 0x12,
        GUZUTA			= 0x80 + 0x13,
        MIDORI			= 0x80 + 0x14,
        MIDORI_POW		= 0x80 + 0x15,
        MIDORI_BOMB		= 0x80 + 0x16,
        MIDORI_DEEP		= 0x80 + 0x17,

        // エサ
        ESA				= 0xb0,
        /// <summary>
        /// The food codes run from ESA = 0xB0 up to BOMB = 0xB5.
        /// </summary>
        ESA_EX			= 0xb0 + 0x01,
        POW				= 0xb0 + 0x02,
        FRUIT			= 0xb0 + 0x03,
        SPPOW			= 0xb0 + 0x04,
        BOMB			= 0xb0 + 0x05,
    }

    /// <summary> マップギミック </summary>
    public enum MapGimmick {
        NOTHING         = 0x00,         // なにもなし

        // 通行制限系ギミック
        SLOW            = 0x01,         // ゆっくり
        /// <summary>
        /// WARP_X = 2 and WARP_Y = 3.
        /// </summary>
        WARP_X          = 0x02,         // ワープ(横)
        WARP_Y          = 0x03,         // ワープ(縦)

        // 方向制限系ギミック
        FILTER_U        = 0x04,         // ↑限定
        /// <summary>
        /// The direction filters are 0x04 to 0x08. The values 0x09 to 0x17 are not used before the
        /// jump pads.
        /// </summary>
        FILTER_D        = 0x05,         // ↓限定
        FILTER_L        = 0x06,         // ←限定
        FILTER_R        = 0x07,         // →限定
        FILTER_ANY      = 0x08,         // ↑→↓←限定

        // ジャンプ台ギミック
        SRT_JUMP        = 0x18,         // ジャンプ台
        /// <summary>
        /// The jump pads are 0x18 to 0x1A.
        /// </summary>
        SRT_JUMP_ONCE   = 0x19,         // ジャンプ台
        END_JUMP        = 0x1a,         // ジャンプ台
    }

    /// <summary> マップアイテム:通路と壁の構成 </summary>
    public enum MapItem {
        NOTHING         = 0x00,         // なにもなし

        /// <summary>
        /// Path and wall codes 0x01 to 0x12.
        /// </summary>
        PASS            = 0x01,         // 通行可能
        PASS_GHOST      = 0x02,         // ゴースト通行可能
        INV_WALL        = 0x03,         // 外見えなし
        RUC_WALL        = 0x04,         // 右上がり壁
        RDC_WALL        = 0x05,         // 右下がり壁
        LUC_WALL        = 0x06,         // 左上がり壁
        LDC_WALL        = 0x07,         // 左下がり壁
        VTN_WALL        = 0x08,         // 上つき壁
        HTN_WALL        = 0x09,         // 右つき壁
        VER_WALL        = 0x0a,         // 上下壁
        HOR_WALL        = 0x0b,         // 右左壁

        RUC_IN_WALL     = 0x0c,         // 右上がり壁
        RDC_IN_WALL     = 0x0d,         // 右下がり壁
        LUC_IN_WALL     = 0x0e,         // 左上がり壁
        LDC_IN_WALL     = 0x0f,         // 左下がり壁
        VER_IN_WALL     = 0x10,         // 上下壁
        HOR_IN_WALL     = 0x11,         // 右左壁
        FIL_IN_WALL     = 0x12,         // 角サイド両スルー壁

        /// <summary>
        /// The values 0x13 to 0x21 are not used. The nest tiles start at 0x22.
        /// </summary>
        NEST			= 0x22,         // ネスト
        NEST_ENTER		= 0x23,         // ネスト入口
        NEST_WALL		= 0x24,         // ネスト壁

        /// <summary>
        /// The boss wall codes are 0x25 to 0x2C.
        /// </summary>
        BNothingH       = 0x25,         // ボス壁
        BNothingV       = 0x26,         // ボス壁
        BLUCorner       = 0x27,         // ボス壁
        BLDCorner       = 0x28,         // ボス壁
        BRUCorner       = 0x29,         // ボス壁
        BRDCorner       = 0x2a,         // ボス壁
        BHorizon        = 0x2b,         // ボス壁
        BVertical       = 0x2c,         // ボス壁
    }
}
