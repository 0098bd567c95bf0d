namespace TelteRel.Interface.PresentationData
{
  /// <summary>
  /// Defines how lines should be visualized.
  /// </summary>
  public enum PatternStyle
  {
    /// <summary>
    /// Line is visualized as solid line.
    /// </summary>
    Solid,
    /// <summary>
    /// Line is visualized as dash dash line.
    /// </summary>
    DashDash,
    /// <summary>
    /// Line is visualized as dash-dot.
    /// </summary>
    DashDot
  }
}
