/*
 * Builds a ViewManagerCreationArgument for a given ContextView.
 */
namespace TelteRel.Interface.CameraView
{
	public interface IViewMarginsInitializer
	{
		ViewManagerCreationArgument Create( ContextView contextView );
	}
}
