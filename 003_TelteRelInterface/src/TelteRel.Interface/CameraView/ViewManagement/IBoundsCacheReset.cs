namespace TelteRel.Interface.CameraView.ViewManagement
{
  /// <summary>
  /// Provides interfaces for an owner of cached scaled bounds operations
  /// Thread safety – unsafe
  /// </summary>
  public interface IBoundsCacheReset
  {
    /// <summary>
    /// Resets cached scaled bounds
    /// </summary>
    void ResetCache();
  }
}
