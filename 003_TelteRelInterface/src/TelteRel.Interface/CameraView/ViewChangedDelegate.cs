/*
 * Notification that a ContextView changed, with a flag telling whether the call is synchronous.
 */
namespace TelteRel.Interface.CameraView
{
	public delegate void ViewChangedDelegate( ContextView contextView, bool isSynchronous );
}
