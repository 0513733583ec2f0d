/// <summary>
/// Elementのアライン方向(横)
/// </summary>
namespace DORLABEX.Components {
    /// <summary>
    /// Left is 0, and AdsorptionEdge, at 3, follows the three alignment positions.
    /// </summary>
    public enum HorizontalType {
        Left = 0,
        Center,
        Right,
        AdsorptionEdge,
    }
}
