/*
 * Draws polylines through the shader line adapter. GetPointsData uploads points into a position
 * vertex buffer wrapped in VertexPointsData, and RenderLine writes the requested color into one
 * shared color buffer just before drawing. Because that buffer is shared, each RenderLine call
 * replaces the color used by the previous one.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Container;
using PointsBuffers;
using SharpDX.Direct3D11;

namespace LineRendering;

internal class LineRenderer : IRenderer
{
  private readonly ShaderAdaptersManager shaderAdapters;
  private readonly VertexBufferBinding colorBinding;
  private readonly SharpDX.Direct3D11.DeviceContext context;
  private Device device;

  public LineRenderer(ShaderAdaptersManager shaderAdapters, ChartCore chartCore)
  {
    this.shaderAdapters = shaderAdapters;
    this.context = chartCore.RenderCore.Context;
    this.device = chartCore.RenderCore.Device;
    // The color written here is only a default, because RenderLine overwrites the buffer before
    // every draw.
    this.colorBinding = this.device.CreateVbbColor(new Color4());
  }

  public void RenderLine(IPointsData pointsData, Color4 color, float thickness)
  {
    // The cast works only for points data made by GetPointsData; any other IPointsData type throws
    // InvalidCastException.
    VertexPointsData data = (VertexPointsData) pointsData;
    // The color must be uploaded before DrawLine so the draw reads this call's color, not the
    // previous one.
    this.context.UpdateSubresource<Color4>(ref color, (SharpDX.Direct3D11.Resource) this.colorBinding.Buffer, 0, 0, 0, new ResourceRegion?());
    this.shaderAdapters.LineAdapter.DrawLine(data.GetVertexBinding(), this.colorBinding, thickness, data.Count(), false);
  }

  public IPointsData GetPointsData(Vector3F[] points)
  {
    return (IPointsData) new VertexPointsData(SharpdxExt.CreateVbbPosition(this.device, points), points.Length);
  }

  /// <summary>
  /// The view matrix is ignored and nothing in this renderer stores it.
  /// </summary>
  public void SetViewMatrix(ref Matrix4F _)
  {
  }
}
