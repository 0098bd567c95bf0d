/*
 * Snapping modes: SnapOnly or Hybrid.
 */
namespace TelteRel.Interface.Processing.Snapping
{
  public enum SnapMode
  {
    SnapOnly,
    Hybrid
  }
}
