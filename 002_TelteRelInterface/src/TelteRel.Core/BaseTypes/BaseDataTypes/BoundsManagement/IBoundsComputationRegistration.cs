namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

/// <summary>
/// Is used by a component which has cached initial bounds for data. So component notifies if cache needs to be update.
/// </summary>
public interface IBoundsComputationRegistration
{
	/// <summary>
	/// Queue the cache whose bounds must be refreshed, and remove it when that no longer applies.
	/// </summary>
	void AddToQueue(InitialBoundsCache initialBoundsCache);
	void RemoveFromQueue(InitialBoundsCache initialBoundsCache);
}
