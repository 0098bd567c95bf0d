/*
 * Contract for types that expose their InitialBoundsCache instance to callers.
 */
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

namespace TelteRel.Core.BaseTypes.BaseDataTypes;

public interface IInitialBoundsCacheOwner
{
	InitialBoundsCache InitialBoundsCache { get; }
}
