/*
 * Names one of the three axes: X, Y or Z.
 */
namespace TelteRel.Interface.CameraView
{
  public enum PreferableAxis
  {
    X,
    Y,
    Z
  }
}
