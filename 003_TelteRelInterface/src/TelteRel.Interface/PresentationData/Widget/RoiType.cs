/*
 * Shape kinds: Cube, Cylinder or Sphere.
 */
namespace TelteRel.Interface.PresentationData.Widget
{
  public enum RoiType
  {
    Cube,
    Cylinder,
    Sphere
  }
}
