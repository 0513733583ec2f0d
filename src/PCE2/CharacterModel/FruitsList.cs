/*
 * Indexes ten fruit kinds from 0 to 9; FruitsMax, 10, equals their count.
 */
namespace PCE2.CharacterModel {
    /// <summary>
    /// 各フルーツの定義
    /// </summary>
    public enum FruitsList {
        Fruits00 = 0,
        Fruits01,
        Fruits02,
        Fruits03,
        Fruits04,
        Fruits05,
        Fruits06,
        Fruits07,
        Fruits08,
        Fruits09,
        FruitsMax,
    }
}
