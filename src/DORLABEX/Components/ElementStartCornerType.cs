/// <summary>
/// Elementの開始位置となる角
/// </summary>
namespace DORLABEX.Components {
    /// <summary>
    /// UpperLeft is 0, and each later corner counts up by one, ending at LowerRight, 3.
    /// </summary>
    public enum ElementStartCornerType {
        UpperLeft = 0,
        UpperRight,
        LowerLeft,
        LowerRight,
    }
}
