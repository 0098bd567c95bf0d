using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Contours
{
	internal class ContourLineRenderer : BaseDataRenderer<ContourLine>
	{
		private readonly ContourLineSurrogate surrogate;

		private readonly LineShaderAdapter lineShaderAdapter;

		public ContourLineRenderer(ContourLine contourLine, int dataIndex, PresenterCreationArg creationArg, ContourLineSurrogate surrogate)
			: base(contourLine, dataIndex, creationArg)
		{
			this.surrogate = surrogate;
			lineShaderAdapter = ShaderAdaptersManager.LineAdapter;
		}

		public override void RenderPickmap(DrawCallInfo drawCallInfo)
		{
			DrawContour(drawCallInfo, PickIndexVbb, RenderData.Contour.Thickness + RenderData.PickingAdditionalThickness);
		}

		public override void RenderOpaque(DrawCallInfo drawCallInfo)
		{
			DrawContour(drawCallInfo, surrogate.GetColorBinding(), RenderData.Contour.Thickness);
		}

		public override void RenderTranslucent(DrawCallInfo drawCallInfo)
		{
			DrawContour(drawCallInfo, surrogate.GetColorBinding(), RenderData.Contour.Thickness);
		}

		private void DrawContour(DrawCallInfo drawCallInfo, VertexBufferBinding colorVbb, float thickness)
		{
			if (!RenderData.Contour.IsVisible || !surrogate.GetPositionVbb(out VertexBufferBinding positionsVbb))
			{
				return;
			}

			lineShaderAdapter.DrawLine(in positionsVbb, in colorVbb, thickness * drawCallInfo.OnTargetObjectScaling, surrogate.VertexCount);
		}
	}
}
