/// <summary>
/// Selects between a 2D grid (0) and a 3D grid (1).
/// </summary>
public enum MeshBatcherGridType {
    Grid2D = 0,
    Grid3D,
}
