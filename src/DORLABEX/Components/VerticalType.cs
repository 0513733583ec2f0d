/// <summary>
/// Elementのアライン方向(縦)
/// </summary>
namespace DORLABEX.Components {
    /// <summary>
    /// Top is 0, and AdsorptionEdge, at 3, follows the three alignment positions.
    /// </summary>
    public enum VerticalType {
        Top = 0,
        Center,
        Bottom,
        AdsorptionEdge,
    }
}
