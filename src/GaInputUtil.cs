/// <summary>
/// GaInput ユーテリティ
/// </summary>
public static class GaInputUtil
{
	public const int GAUI_BUTTON_MAX     = 32;	// ボタンの最大数
	public const int GAUI_FUNCTION_MAX   = 32;	// ファンクションの最大数
	public const int GAUI_CONTROLLER_MAX = 6;	// ユーザー入力最大数

	/// ビット位置取得
	/// @param bitPtn   ビットパターン（１ビットのみ立っていると想定）
	/// @retval  >=0    ビット位置(0〜N-1)
    public static int ConvertBitToPos(uint bitPtn)
    {
        // bitPtn must be nonzero, because the loop ends only when the value reaches 1. With more
        // than one bit set it returns the highest one, e.g. 0x8 gives 3 and 0xA also gives 3.
        int pos = 0;
        while (bitPtn != 1)
        {
            bitPtn = bitPtn >> 1;
            pos++;
        }

        return pos;
    }

    /// <summary>
    /// ビットシフト
    /// </summary>
    /// <param name="src">対象数値</param>
    /// <param name="shift">シフト数</param>
    /// <returns></returns>
    private static int GaConvertBit(int src, int shift)
    {
        return src << shift;
    }

    /// <summary>
    /// ビットシフト
    /// </summary>
    /// <param name="shift">シフト数</param>
    /// <returns></returns>
    private static int GaConvertBit(int shift)
    {
        return GaConvertBit(1, shift);	// 古いシフト関数との互換性のため（よく使うので１で固定）
    }
}
