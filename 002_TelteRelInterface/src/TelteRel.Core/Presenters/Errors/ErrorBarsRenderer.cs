using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Errors
{
	internal class ErrorBarsRenderer : BaseDataRenderer<ErrorBars>
	{
		private readonly ErrorBarsDataSurrogate surrogate;

		private readonly LineShaderAdapter lineShaderAdapter;

		private readonly TriangleDataShaderAdapter triangleDataShaderAdapter;

		public ErrorBarsRenderer(ErrorBars errorBars, int dataIndex, PresenterCreationArg creationArg, ErrorBarsDataSurrogate surrogate)
			: base(errorBars, dataIndex, creationArg)
		{
			this.surrogate = surrogate;
			lineShaderAdapter = ShaderAdaptersManager.LineAdapter;
			triangleDataShaderAdapter = ShaderAdaptersManager.TriangleDataShaderAdapter;
		}

		public override void RenderPickmap(DrawCallInfo drawCallInfo)
		{
			Draw(drawCallInfo, PickIndexVbb, PickIndexVbb);
		}

		public override void RenderOpaque(DrawCallInfo drawCallInfo)
		{
			Draw(drawCallInfo, surrogate.GetColorBinding(), surrogate.GetAreaColorBinding());
		}

		public override void RenderTranslucent(DrawCallInfo drawCallInfo)
		{
			Draw(drawCallInfo, surrogate.GetColorBinding(), surrogate.GetAreaColorBinding());
		}

		private void Draw(DrawCallInfo drawCallInfo, VertexBufferBinding colorVbb, VertexBufferBinding areaColorVbb)
		{
			if (!surrogate.GetPositionVbb(out VertexBufferBinding positionsVbb))
			{
				return;
			}

			int pointCount = surrogate.PointCount;
			float scaling = drawCallInfo.OnTargetObjectScaling;

			if (RenderData.PresentationType != PresentationType.ValueOnly)
			{
				var errorPairsVbb = surrogate.GetErrorPairsVbb();
				if (RenderData.ErrorPresentaionType == ErrorPresentaionType.Bars)
				{
					lineShaderAdapter.DrawLine(in errorPairsVbb, in colorVbb, RenderData.SecondaryLineThickness * scaling, pointCount * 2);
				}
				else
				{
					triangleDataShaderAdapter.SetLayout3DAndShadersDirectColor();
					InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
					InputAssembler.SetVertexBuffers(0, errorPairsVbb);
					InputAssembler.SetVertexBuffers(1, areaColorVbb);
					Context.Draw(pointCount * 2, 0);
				}
			}

			if (RenderData.PresentationType != PresentationType.ErrorsOnly)
			{
				lineShaderAdapter.DrawLine(in positionsVbb, in colorVbb, RenderData.MainLineThickness * scaling, pointCount, true);
			}
		}
	}
}
