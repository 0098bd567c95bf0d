using System.Runtime.InteropServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Interface.Data;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	public class ColorMapShaderAdapter : BaseShaderAdapter
	{
		private readonly VertexPixelShadersConstantBuffer<ColorMapParams> colorMapConstBuffer;

		internal ColorMapShaderAdapter(DirectXCore renderCore)
			: base(renderCore)
		{
			colorMapConstBuffer = new VertexPixelShadersConstantBuffer<ColorMapParams>(Device, 9);
		}

		public void SetupColorMapSettings(ColorMap colorMap, OneAxisBounds valueRange, ShaderResourceView colorMapTexture)
		{
			var parameters = new ColorMapParams(colorMap, valueRange);
			colorMapConstBuffer.Set(ref parameters);
			Context.VertexShader.SetShaderResource(1, colorMapTexture);
			Context.PixelShader.SetShaderResource(1, colorMapTexture);
		}

		protected override void OnDisposing()
		{
			colorMapConstBuffer.Dispose();
		}

		[StructLayout(LayoutKind.Explicit, Size = 64)]
		private struct ColorMapParams
		{
			[FieldOffset(0)]
			private readonly SharpDX.Color4 nanColor;

			[FieldOffset(16)]
			private readonly SharpDX.Color4 outOfRangeBottom;

			[FieldOffset(32)]
			private readonly SharpDX.Color4 outOfRangeTop;

			[FieldOffset(48)]
			private readonly float min;

			[FieldOffset(52)]
			private readonly float max;

			public ColorMapParams(ColorMap colorMap, OneAxisBounds valueRange)
			{
				nanColor = colorMap.NanColor.ToColor4();
				outOfRangeBottom = colorMap.OutOfRangeBottom.ToColor4();
				outOfRangeTop = colorMap.OutOfRangeTop.ToColor4();
				min = valueRange.Min;
				max = valueRange.Max;
			}
		}
	}
}
