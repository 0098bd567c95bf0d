namespace TelteRel.Interface.PresentationData
{
  /// <summary>
  /// Defines presentation type of data.
  /// </summary>
  public enum PresentationType
  {
    /// <summary>
    /// Values and errors should be presented.
    /// </summary>
    ValueAndErrors,
    /// <summary>
    /// Only errors should be presented.
    /// </summary>
    ErrorsOnly,
    /// <summary>
    /// Only values should be presented.
    /// </summary>
    ValueOnly
  }
}
