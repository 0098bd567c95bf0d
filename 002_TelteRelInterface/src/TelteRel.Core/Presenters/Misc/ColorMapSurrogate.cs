using System;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace TelteRel.Core.Presenters.Misc
{
	public class ColorMapSurrogate : BaseDataSurrogate<ColorMap>
	{
		private const int TextureWidth = 1024;

		private readonly Texture1D texture;

		private readonly ShaderResourceView textureSrv;

		private readonly SharpDX.Color4[] colors = new SharpDX.Color4[TextureWidth];

		private bool isTextureValid;

		public ColorMapSurrogate(ColorMap data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			texture = new Texture1D(Device, new Texture1DDescription
			{
				Width = TextureWidth,
				ArraySize = 1,
				MipLevels = 1,
				BindFlags = BindFlags.ShaderResource,
				CpuAccessFlags = CpuAccessFlags.None,
				Format = Format.R32G32B32A32_Float,
				OptionFlags = ResourceOptionFlags.None,
				Usage = ResourceUsage.Default
			});
			textureSrv = new ShaderResourceView(Device, texture);
			Data.Changed += OnColorMapChanged;
		}

		public ShaderResourceView GetTextureSrv()
		{
			if (isTextureValid)
			{
				return textureSrv;
			}

			for (int i = 0; i < TextureWidth; i++)
			{
				colors[i] = Data.GetColor(i / (float)(TextureWidth - 1)).ToColor4();
			}

			Context.UpdateSubresource(colors, texture);
			isTextureValid = true;
			return textureSrv;
		}

		private void OnColorMapChanged(ColorMap sender, bool gradientChanged)
		{
			isTextureValid = false;
		}

		protected override IDisposable CreateTracker(ColorMap renderData)
		{
			return EmptyTracker.Instance;
		}

		protected override void OnDisposing()
		{
			Data.Changed -= OnColorMapChanged;
			textureSrv.Dispose();
			texture.Dispose();
		}
	}
}
