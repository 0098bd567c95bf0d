namespace TelteRel.Interface.PresentationData
{
  /// <summary>
  /// Defines how markers should be visualized.
  /// </summary>
  public enum MarkerStyle
  {
    /// <summary>
    /// None is value 0, so the default shows no marker.
    /// </summary>
    None,
    Square,
    Triangle,
    Circle,
    Rhombus,
    Cross
  }
}
