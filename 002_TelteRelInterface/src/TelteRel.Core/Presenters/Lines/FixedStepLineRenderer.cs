using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Lines
{
	internal class FixedStepLineRenderer : BaseDataRenderer<BaseFixedStepLine>
	{
		private readonly FixedStepLineSurrogate surrogate;

		private readonly LineShaderAdapter lineShaderAdapter;

		public FixedStepLineRenderer(BaseFixedStepLine line, int dataIndex, PresenterCreationArg creationArg, FixedStepLineSurrogate surrogate)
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
			if (!surrogate.GetPositionVbb(out VertexBufferBinding valuesVbb))
			{
				return;
			}

			lineShaderAdapter.DrawFixedStepLine(RenderData, thickness * drawCallInfo.OnTargetObjectScaling);
			InputAssembler.SetVertexBuffers(0, valuesVbb);
			InputAssembler.SetVertexBuffers(1, colorVbb);
			Context.Draw(surrogate.VertexCount, 0);
		}
	}
}
