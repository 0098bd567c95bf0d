/*
 * Flags for which vertical axis sides are shown; Left | Right (3) shows both.
 */
using System;

namespace TelteRel.Interface.AxesData.Axes2D
{
  [Flags]
  public enum VerticalAxis2DVisibilityFlags
  {
    None = 0,
    Left = 1,
    Right = 2
  }
}
