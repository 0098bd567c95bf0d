using TelteRel.Core.DirectX;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Shaders.BaseTypes
{
	public abstract class BaseShaderStageAdapter : BaseShaderAdapter
	{
		protected readonly InputAssemblerStage InputAssembler;

		protected readonly PixelShaderStage PixelShaderStage;

		protected BaseShaderStageAdapter(DirectXCore renderCore)
			: base(renderCore)
		{
			InputAssembler = Context.InputAssembler;
			PixelShaderStage = Context.PixelShader;
		}

		public abstract void EnableOit();

		public abstract void DisableOit();

		protected void SetShaders(VertexShader vertexShader, PixelShader pixelShader)
		{
			SetShaders(vertexShader, null, pixelShader);
		}

		protected void SetShaders(VertexShader vertexShader, GeometryShader geometryShader, PixelShader pixelShader)
		{
			Context.VertexShader.Set(vertexShader);
			Context.GeometryShader.Set(geometryShader);
			PixelShaderStage.Set(pixelShader);
		}
	}
}
