/*
 * Chooses whether axis ticks are drawn as Inner or Outer.
 */
namespace TelteRel.Interface.AxesData.Axes2D
{
  public enum TickPresentationTypes
  {
    Inner,
    Outer
  }
}
