using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Lines
{
	internal class LineDataRenderer : BaseDataRenderer<Line>
	{
		private readonly LineDataSurrogate surrogate;

		private readonly LineShaderAdapter lineShaderAdapter;

		public LineDataRenderer(Line line, int dataIndex, PresenterCreationArg creationArg, LineDataSurrogate surrogate)
			: base(line, dataIndex, creationArg)
		{
			this.surrogate = surrogate;
			lineShaderAdapter = ShaderAdaptersManager.LineAdapter;
		}

		public override void RenderPickmap(DrawCallInfo drawCallInfo)
		{
			DrawLine(drawCallInfo, PickIndexVbb, RenderData.PickingThickness ?? RenderData.Thickness);
		}

		public override void RenderOpaque(DrawCallInfo drawCallInfo)
		{
			DrawLine(drawCallInfo, surrogate.GetColorBinding(), RenderData.Thickness);
		}

		public override void RenderTranslucent(DrawCallInfo drawCallInfo)
		{
			DrawLine(drawCallInfo, surrogate.GetColorBinding(), RenderData.Thickness);
		}

		private void DrawLine(DrawCallInfo drawCallInfo, VertexBufferBinding colorVbb, float thickness)
		{
			if (!surrogate.GetPositionVbb(out VertexBufferBinding positionsVbb))
			{
				return;
			}

			lineShaderAdapter.DrawLine(in positionsVbb, in colorVbb, thickness * drawCallInfo.OnTargetObjectScaling,
				surrogate.VertexCount, RenderData.Strip);
		}
	}
}
