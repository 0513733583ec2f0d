/// <summary>
/// Axisのタイプ
/// </summary>
namespace DORLABEX.Components {
    /// <summary>
    /// Vertical is 0, so it is the default of an unset AxisType field.
    /// </summary>
    public enum AxisType {
        Vertical,
        Horizontal
    }
}
