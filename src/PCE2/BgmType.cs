/*
 * Enumerates background music tracks and selectable track lengths as zero-based indices, each list
 * closed by a Max sentinel.
 */
namespace PCE2 {
    /// <summary>
    /// BGMの種類
    /// </summary>
    public enum BgmType {
        Round = 0,
        Classic,
        Coin,
        Vegas,
        Digdug,
        Neon,
        Miami,
        PacMania,
        Jerry,
        Garaga,
        Voxel,
        PacRainbow,
        PacDimensions,
        PacAvenue,
        PacCE,
        PacLogic,
        PacStep,
        ReEntrance,
        Mute,           // 無音
        Boss,           // ボス
        BossArranged,   // ボス(アレンジ)
        /// <summary>
        /// Max is 21, the count of entries above it, so adding a track before it raises Max.
        /// </summary>
        Max,
    }

    /// <summary>
    /// BGMの長さ
    /// </summary>
    public enum BgmLengthType {
        min1 = 0,       // 1分
        min3,           // 3分
        min5,           // 5分
        min10,          // 10分
        /// <summary>
        /// Max is 4, one past min10.
        /// </summary>
        Max,
    }
}
