/*
 * Flags for which horizontal axis sides are shown; Bottom | Top (3) shows both.
 */
using System;

namespace TelteRel.Interface.AxesData.Axes2D
{
  [Flags]
  public enum HorizontalAxis2DVisibilityFlags
  {
    None = 0,
    Bottom = 1,
    Top = 2
  }
}
