/*
 * Resolvers that build view managers from a ContextView and creation argument; they differ only in
 * the 2D or 3D interface returned.
 */
namespace TelteRel.Interface.CameraView.ViewManagement
{
	public interface IViewManager2DResolver
	{
		IViewManager2D Resolve( ContextView view, ViewManagerCreationArgument viewManagerCreationArgument );
	}

	public interface IViewManager3DResolver
	{
		IViewManager3D Resolve( ContextView view, ViewManagerCreationArgument viewManagerCreationArgument );
	}
}
