/*
 * Lists fonts as implicit indices from 0 to 21 with no count entry, so inserting or reordering a
 * name renumbers every entry after it.
 */
namespace PCE2.Font {
    /// <summary>
    /// フォント定義
    /// </summary>
    public enum FontList {
        NorthRiver_2,
        PACSTER_96,
        DF_Heisei_W5,
        DF_Heisei_W7,
        NorthRiver,
        NorthRiver_t,
        PACSTER_t_300,
        PACSTER,
        PACSTER_t,
        DF_Heisei_W5_2,
        PACSTER_2,
        PACSTER_t_30,
        PACSTER_t_60,
        NorthRiver_40,
        NorthRiver_48,
        NorthRiver_t_48,
        PACSTER_Title,  // タイトル用フォント
        NorthRiver_Hint,// ヒントメッセージ用フォント
        PACSTER_34,
        PACSTER_56,
        PACSTER_50,
        PACSTER_65,
    }
}
