/*
 * Maps a row index and a play-length column index to a BGM tag through a single static 21-by-4
 * table.
 */
namespace PCE2
{
    /// <summary>
    /// BGMのフェーズ対応表
    /// フェーズは０スタート
    /// </summary>
    public struct BgmIdTable
    {
        /// <summary>
        /// Read as Tbl[row, column]. The columns are 1, 3, 5 and 10 minutes, with the unsuffixed
        /// tag in the 5-minute slot. The first 18 rows pair a theme with its length variants. The
        /// last three rows (Entrance, Boss and BossArranged) repeat one tag in every column, so the
        /// length has no effect on them. Rows outside 0-20 or columns outside 0-3 throw
        /// IndexOutOfRangeException. The field is public, static and not readonly, so assigning to
        /// it or to its elements changes the table for every reader.
        /// </summary>
        public static BGMTagEnum.BGMTag[,] Tbl = new BGMTagEnum.BGMTag[,]
        {
            //　一分, 三分, 五分, 十分
            { BGMTagEnum.BGMTag.Round_1min, BGMTagEnum.BGMTag.Round_3min, BGMTagEnum.BGMTag.Round, BGMTagEnum.BGMTag.Round_10min },
            { BGMTagEnum.BGMTag.Classic_1min, BGMTagEnum.BGMTag.Classic_3min, BGMTagEnum.BGMTag.Classic, BGMTagEnum.BGMTag.Classic_10min },
            { BGMTagEnum.BGMTag.Coin_1min, BGMTagEnum.BGMTag.Coin_3min, BGMTagEnum.BGMTag.Coin, BGMTagEnum.BGMTag.Coin_10min },
            { BGMTagEnum.BGMTag.Vegas_1min, BGMTagEnum.BGMTag.Vegas_3min, BGMTagEnum.BGMTag.Vegas, BGMTagEnum.BGMTag.Vegas_10min },
            { BGMTagEnum.BGMTag.Digdug_1min, BGMTagEnum.BGMTag.Digdug_3min, BGMTagEnum.BGMTag.Digdug, BGMTagEnum.BGMTag.Digdug_10min },
            { BGMTagEnum.BGMTag.Neon_1min, BGMTagEnum.BGMTag.Neon_3min, BGMTagEnum.BGMTag.Neon, BGMTagEnum.BGMTag.Neon_10min },
            { BGMTagEnum.BGMTag.Miami_1min, BGMTagEnum.BGMTag.Miami_3min, BGMTagEnum.BGMTag.Miami, BGMTagEnum.BGMTag.Miami_10min },
            { BGMTagEnum.BGMTag.PacMania_1min, BGMTagEnum.BGMTag.PacMania_3min, BGMTagEnum.BGMTag.PacMania, BGMTagEnum.BGMTag.PacMania_10min },
            { BGMTagEnum.BGMTag.Jerry_1min, BGMTagEnum.BGMTag.Jerry_3min, BGMTagEnum.BGMTag.Jerry, BGMTagEnum.BGMTag.Jerry_10min },
            { BGMTagEnum.BGMTag.Garaga_1min, BGMTagEnum.BGMTag.Garaga_3min, BGMTagEnum.BGMTag.Garaga, BGMTagEnum.BGMTag.Garaga_10min },
            { BGMTagEnum.BGMTag.Voxel_1min, BGMTagEnum.BGMTag.Voxel_3min, BGMTagEnum.BGMTag.Voxel, BGMTagEnum.BGMTag.Voxel_10min },
            { BGMTagEnum.BGMTag.PacRainbow_1min, BGMTagEnum.BGMTag.PacRainbow_3min, BGMTagEnum.BGMTag.PacRainbow, BGMTagEnum.BGMTag.PacRainbow_10min },
            { BGMTagEnum.BGMTag.PacDimensions_1min, BGMTagEnum.BGMTag.PacDimensions_3min, BGMTagEnum.BGMTag.PacDimensions, BGMTagEnum.BGMTag.PacDimensions_10min },
            { BGMTagEnum.BGMTag.PacAvenue_1min, BGMTagEnum.BGMTag.PacAvenue_3min, BGMTagEnum.BGMTag.PacAvenue, BGMTagEnum.BGMTag.PacAvenue_10min },
            { BGMTagEnum.BGMTag.PacCE_1min, BGMTagEnum.BGMTag.PacCE_3min, BGMTagEnum.BGMTag.PacCE, BGMTagEnum.BGMTag.PacCE_10min },
            { BGMTagEnum.BGMTag.PacLogic_1min, BGMTagEnum.BGMTag.PacLogic_3min, BGMTagEnum.BGMTag.PacLogic, BGMTagEnum.BGMTag.PacLogic_10min },
            { BGMTagEnum.BGMTag.PacStep_1min, BGMTagEnum.BGMTag.PacStep_3min, BGMTagEnum.BGMTag.PacStep, BGMTagEnum.BGMTag.PacStep_10min },
            { BGMTagEnum.BGMTag.ReEntrance_1min, BGMTagEnum.BGMTag.ReEntrance_3min, BGMTagEnum.BGMTag.ReEntrance, BGMTagEnum.BGMTag.ReEntrance_10min },

            {     BGMTagEnum.BGMTag.Entrance,    BGMTagEnum.BGMTag.Entrance,   BGMTagEnum.BGMTag.Entrance,     BGMTagEnum.BGMTag.Entrance },
            {          BGMTagEnum.BGMTag.Boss,         BGMTagEnum.BGMTag.Boss,        BGMTagEnum.BGMTag.Boss,          BGMTagEnum.BGMTag.Boss },
            { BGMTagEnum.BGMTag.BossArranged, BGMTagEnum.BGMTag.BossArranged, BGMTagEnum.BGMTag.BossArranged,  BGMTagEnum.BGMTag.BossArranged },
        };
    }
}
