using TelteRel.Interface.DataReaders;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

/// <summary>
/// Represents type which has position buffer and draw region.
/// </summary>
public interface IDrawRegionPositionBufferOwner : IPositionBufferOwner
{
	/// <summary>
	/// Requested positions draw region.
	/// </summary>
	DrawRegion DrawRegion { get; }
}
