/*
 * Names a coordinate system: Cartesian, Cylindrical or Spherical.
 */
namespace TelteRel.Interface.AxesData
{
  public enum CoordinateSystem
  {
    Cartesian,
    Cylindrical,
    Spherical
  }
}
