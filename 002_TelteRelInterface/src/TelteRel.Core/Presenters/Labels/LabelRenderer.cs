using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Utilities;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Labels
{
	internal class LabelRenderer : BaseDataRenderer<Label>
	{
		private readonly LabelDataSurrogate surrogate;

		private readonly LabelShaderAdapter labelShaderAdapter;

		public LabelRenderer(Label label, int dataIndex, PresenterCreationArg creationArg, LabelDataSurrogate surrogate)
			: base(label, dataIndex, creationArg)
		{
			this.surrogate = surrogate;
			labelShaderAdapter = ShaderAdaptersManager.LabelShaderAdapter;
		}

		public override void RenderPickmap(DrawCallInfo drawCallInfo)
		{
			labelShaderAdapter.SetPickingShadersLayoutTopology();
			InputAssembler.SetVertexBuffers(1, PickIndexVbb);
			DrawLabel(drawCallInfo);
		}

		public override void RenderOpaque(DrawCallInfo drawCallInfo)
		{
			labelShaderAdapter.SetTextureShadersLayoutTopology();
			DrawLabel(drawCallInfo);
		}

		public override void RenderTranslucent(DrawCallInfo drawCallInfo)
		{
			labelShaderAdapter.SetTextureShadersLayoutTopology();
			DrawLabel(drawCallInfo);
		}

		private void DrawLabel(DrawCallInfo drawCallInfo)
		{
			var texture = surrogate.GetTexture();
			if (!texture.HasValue || !surrogate.GetPositionVbb(out VertexBufferBinding positionVbb))
			{
				return;
			}

			var textureValue = texture.Value;
			int scaling = drawCallInfo.OnTargetObjectScaling.RoundToInt();
			var billboardingParams = new BillboardingParams(textureValue.Width * scaling, textureValue.Height * scaling, textureValue.Alignment);
			labelShaderAdapter.BillboardingParams.Set(ref billboardingParams);
			labelShaderAdapter.SetLabelTextureSrv(textureValue.TextureResource);
			InputAssembler.SetVertexBuffers(0, positionVbb);
			Context.Draw(1, 0);
		}
	}
}
