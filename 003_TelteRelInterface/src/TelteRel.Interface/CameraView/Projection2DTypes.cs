namespace TelteRel.Interface.CameraView
{
  /// <summary>
  /// Defines which axis is mapped to the right axis at starting point
  /// </summary>
  public enum Projection2DTypes
  {
    /// <summary>
    /// Covers every ordered pair of two different axes: 3 × 2 = 6 values.
    /// </summary>
    XY,
    XZ,
    YX,
    YZ,
    ZX,
    ZY
  }
}
