/*
 * Returns Scales by ref, so callers alias the owner's stored value instead of a copy.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView
{
  public interface IDataScalingOwner
  {
    ref Scales DataScales3 { get; }
  }
}
