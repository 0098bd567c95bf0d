using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using ShaderContainers;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	public class PointShaderAdapter : BaseShaderStageAdapter
	{
		private readonly VertexShader vertexShader;

		private readonly GeometryShader geometryShader;

		private readonly PixelShader pixelShaderStandard;

		private readonly PixelShader pixelShaderOit;

		private readonly InputLayout layout;

		private PixelShader pixelShader;

		internal PointShaderAdapter(DirectXCore renderCore)
			: base(renderCore)
		{
			var byteCode = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("PointVs");
			vertexShader = new VertexShader(Device, byteCode);
			geometryShader = new GeometryShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("PointGs"));
			pixelShaderStandard = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("PointPs"));
			pixelShaderOit = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("PointPsOit"));
			layout = new InputLayout(Device, byteCode, new[]
			{
				new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0),
				new InputElement("COLOR", 0, Format.R32G32B32A32_Float, 0, 1)
			});
		}

		public override void EnableOit()
		{
			pixelShader = pixelShaderOit;
		}

		public override void DisableOit()
		{
			pixelShader = pixelShaderStandard;
		}

		protected override void OnDisposing()
		{
			vertexShader.Dispose();
			geometryShader.Dispose();
			pixelShaderStandard.Dispose();
			pixelShaderOit.Dispose();
			layout.Dispose();
		}
	}
}
