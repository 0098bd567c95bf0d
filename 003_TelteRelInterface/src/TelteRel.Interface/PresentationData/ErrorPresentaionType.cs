namespace TelteRel.Interface.PresentationData
{
  /// <summary>
  /// Defines how additional data needed for visualization of error, should be presented.
  /// </summary>
  public enum ErrorPresentaionType
  {
    /// <summary>
    /// Data is presented as stripes orthogonal to colors direction.
    /// </summary>
    Stripes,
    /// <summary>
    /// Data is presented as bars.
    /// </summary>
    Bars
  }
}
