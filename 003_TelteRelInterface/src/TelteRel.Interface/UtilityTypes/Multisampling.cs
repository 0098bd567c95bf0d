namespace TelteRel.Interface.UtilityTypes
{
  /// <summary>
  /// Multisampling is approach for Antialsing.
  /// </summary>
  public enum Multisampling
  {
    /// <summary>
    /// The declared order, 0 to 3, rises with the sample count in each name.
    /// </summary>
    Off,
    Low2X,
    Middle4X,
    High8X
  }
}
