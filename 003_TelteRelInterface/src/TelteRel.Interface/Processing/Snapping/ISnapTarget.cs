using System;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Snapping
{
  public interface ISnapTarget
  {
    /// <summary>
    /// Signals that snap target is changed, need to reload positions.
    /// </summary>
    event EventHandler SnapChange;

    /// <summary>
    /// Returns ids and distances from point to snap target objects.
    /// </summary>
    void ExtractSnapPoints( Vector3F point, ISnapContext context );
  }
}
