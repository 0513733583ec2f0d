/// <summary>
/// Reads and writes a flat array as a row-major grid, where cell (x, y) is stored at index y *
/// width + x.
/// </summary>
public static class ArrayExtensions
{
    // 2次元目の幅付き配列から指定した座標のデータを取得する
    public static T GetDataFrom2D<T>(this T[] self, int x, int y, int width)
    {
        return self[y * width + x];
    }

    // 2次元目の幅付き配列のデータを指定した座標のデータに書き込む
    public static void SetDataFrom2D<T>(this T[] self, int x, int y, int width, T param)
    {
        self[y * width + x] = param;
    }
}
