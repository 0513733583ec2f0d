/*
 * Adds a HasFlag extension that converts both enum values to long and tests their bits, rejecting
 * values of different enum types.
 */
using System;

public static class EnumExtensions
{
    /// <summary>
    /// Enum.HasFlag() の高速版（インライン展開されている）
    /// </summary>
    /// <param name="self">自分自身</param>
    /// <param name="flag">フラグ</param>
    /// <returns>対象フラグかどうか</returns>
    public static bool HasFlag(this Enum self, Enum flag)
    {
        // 型の取得と型チェック
        if(self.GetType() != flag.GetType())
        {
            throw new ArgumentException("flag の型が、現在のインスタンスの型と異なっています。");
        }

        // フラグ演算
        long lSelf = Convert.ToInt64(self);
        long lFlag = Convert.ToInt64(flag);
        // True only when every bit of flag is set in self; a zero flag always matches.
        return (lSelf & lFlag) == lFlag;
    }
}
