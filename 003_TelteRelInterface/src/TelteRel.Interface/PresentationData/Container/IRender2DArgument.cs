/*
 * Supplies the viewport and the renderer for 2D rendering.
 */
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Container
{
	public interface IRender2DArgument
	{
		Viewport GetViewport();
		IRenderer Renderer { get; }
	}
}
