/*
 * Writable plane section; new hides the read-only Origin and Normal with settable ones.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Widget
{
  public interface IPlaneSection : IReadOnlyPlaneSection
  {
    new Vector3F Origin { get; set; }
    new Vector3F Normal { get; set; }
  }
}
