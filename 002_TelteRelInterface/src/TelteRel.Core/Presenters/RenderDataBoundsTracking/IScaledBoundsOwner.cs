using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Presenters.RenderDataBoundsTracking;

/// <summary>
/// Is used by a component which required initial bounds for a data.
/// </summary>
public interface IScaledBoundsOwner
{
	/// <param name="scales">Contains direction from scale's postEnd to the animated coordinate</param>
	/// <param name="bounds">Initial bounds for a data</param>
	/// <returns><see langword="false"/> if data is not ready yet.</returns>
	bool TryGetTransformedBounds(in Scales scales, ref Bounds bounds);
}
