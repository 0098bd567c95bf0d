namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

/// <summary>
/// Computes new bounds when chart settings are changed. Is used by a component which seeing changes in settings.
/// </summary>
public interface IBoundsComputer
{
	/// <summary>
	/// Computes new initial bounds for a data.
	/// </summary>
	/// <returns>
	/// Amount of computed bounds.
	/// </returns>
	/// <remarks>
	/// If no bounds were computed - returns <see langword="null"/>.
	/// </remarks>
	int? ComputeBounds();
}
