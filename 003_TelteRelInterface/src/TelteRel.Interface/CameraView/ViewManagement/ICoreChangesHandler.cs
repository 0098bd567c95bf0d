/*
 * Receives the previous and the new Scales, both by value, when data scales change.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView.ViewManagement
{
  public interface ICoreChangesHandler
  {
    void DataScalesChanged( Scales oldScales, Scales newScales );
  }
}
