/*
 * Carries a viewport and a renderer for 2D rendering; callers set both and read them back
 * unchanged.
 */
using TelteRel.Interface.CameraView;
using TelteRel.Interface.PresentationData.Container;

namespace RenderArguments;

internal class RenderArgument : IRender2DArgument
{
  public Viewport Viewport;
  private IRenderer renderer;

  public Viewport GetViewport() => this.Viewport;

  public IRenderer Renderer
  {
    get => this.renderer;
    set => this.renderer = value;
  }
}
