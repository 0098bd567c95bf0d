using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Interface.Data;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	public class CommonShaderAdapter : BaseShaderAdapter
	{
		public readonly VertexPixelShadersConstantBuffer<ViewParams> ViewParamsConstBuffer;

		public readonly VertexPixelShadersConstantBuffer<CustomTransformParams> CustomTransformConstBuffer;

		public readonly VertexConstantBuffer<DataScaleParameters> ReplacementConstBuffer;

		public readonly GeometryConstantBuffer<PixelSize> PixelSize;

		public readonly PixelConstantBuffer<LightParams> LightParams;

		public readonly PixelConstantBuffer<MaterialParams> MaterialConstBuffer;

		public readonly VertexBufferBinding GrayColorVbb;

		public readonly VertexBufferBinding DefaultVertexMaskVbb;

		private readonly PixelConstantBuffer<ColorMaskParams> colorMaskConstBuffer;

		private readonly VertexPixelShadersConstantBuffer<ValueDenormalizationInfo> denormalizationConstBuffer;

		internal CommonShaderAdapter(DirectXCore renderCore)
			: base(renderCore)
		{
			ViewParamsConstBuffer = new VertexPixelShadersConstantBuffer<ViewParams>(Device, 0);
			CustomTransformConstBuffer = new VertexPixelShadersConstantBuffer<CustomTransformParams>(Device, 1);
			ReplacementConstBuffer = new VertexConstantBuffer<DataScaleParameters>(Device, 2);
			PixelSize = new GeometryConstantBuffer<PixelSize>(Device, 3);
			LightParams = new PixelConstantBuffer<LightParams>(Device, 4);
			MaterialConstBuffer = new PixelConstantBuffer<MaterialParams>(Device, 5);
			colorMaskConstBuffer = new PixelConstantBuffer<ColorMaskParams>(Device, 7);
			denormalizationConstBuffer = new VertexPixelShadersConstantBuffer<ValueDenormalizationInfo>(Device, 8);
			GrayColorVbb = Device.CreateVbbColor(Colors.Gray);
			DefaultVertexMaskVbb = new VertexBufferBinding(Buffer.Create(Device, BindFlags.VertexBuffer, new Vector4[1]), 0, 0);
		}

		public void SetEnvironmentTexture(ShaderResourceView texture)
		{
			Context.PixelShader.SetShaderResource(5, texture);
		}

		public void SetupColorMaskParams(ref ColorMaskParams colorMaskParams)
		{
			colorMaskConstBuffer.Set(ref colorMaskParams);
		}

		public void SetupValueDenormalizationInfo(ref ValueDenormalizationInfo denormalizationInfo)
		{
			denormalizationConstBuffer.Set(ref denormalizationInfo);
		}

		public void SetupDefaultDenormalizationInfo()
		{
			var denormalizationInfo = new ValueDenormalizationInfo(0f, 1f);
			denormalizationConstBuffer.Set(ref denormalizationInfo);
		}

		protected override void OnDisposing()
		{
			ViewParamsConstBuffer.Dispose();
			CustomTransformConstBuffer.Dispose();
			ReplacementConstBuffer.Dispose();
			PixelSize.Dispose();
			LightParams.Dispose();
			MaterialConstBuffer.Dispose();
			colorMaskConstBuffer.Dispose();
			denormalizationConstBuffer.Dispose();
			GrayColorVbb.Buffer.Dispose();
			DefaultVertexMaskVbb.Buffer.Dispose();
		}
	}
}
