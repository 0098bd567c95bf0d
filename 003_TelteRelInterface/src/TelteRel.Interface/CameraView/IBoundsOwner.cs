/*
 * Reports scaled bounds; it reads scales by readonly reference, applies the selector and writes
 * the result into scaled.
 */
using TelteRel.Interface.AxesData;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView
{
  public interface IBoundsOwner
  {
    void GetBoundsPrecise( in Scales scales, out Bounds scaled, BoundsSelectorDelegate boundsSelector );
  }
}
