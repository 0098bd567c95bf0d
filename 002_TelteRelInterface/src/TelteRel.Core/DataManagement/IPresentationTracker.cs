namespace TelteRel.Core.DataManagement;

/// <summary>
/// The call carries no argument, so implementers cannot tell which data changed.
/// </summary>
public interface IPresentationTracker
{
	/// <summary>
	///  Notifies that one of the data in presentation has changed.
	/// </summary>
	void PresentationChanged();
}
