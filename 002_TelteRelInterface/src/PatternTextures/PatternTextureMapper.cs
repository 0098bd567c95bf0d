using System;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;
using Format = SharpDX.DXGI.Format;

namespace PatternTextures
{
	internal class PatternTextureMapper : IDisposable
	{
		private readonly Device device;

		private ShaderResourceView solidTexture;

		private ShaderResourceView dashDashTexture;

		private ShaderResourceView dashDotTexture;

		public PatternTextureMapper(Device device)
		{
			this.device = device;
		}

		public ShaderResourceView GetTextureProvider(PatternStyle pattern)
		{
			switch (pattern)
			{
				case PatternStyle.Solid: return solidTexture ?? (solidTexture = CreateTexture(10));
				case PatternStyle.DashDash: return dashDashTexture ?? (dashDashTexture = CreateTexture(5, 5));
				case PatternStyle.DashDot: return dashDotTexture ?? (dashDotTexture = CreateTexture(5, 2, 2, 2));

				default: throw new ArgumentException(nameof(pattern));
			}
		}

		public void Dispose()
		{
			solidTexture?.Dispose();
			dashDashTexture?.Dispose();
			dashDotTexture?.Dispose();
		}

		private ShaderResourceView CreateTexture(params int[] dashPattern)
		{
			var length = 0;
			foreach (var segment in dashPattern)
			{
				length += segment;
			}
			var texels = new byte[length];
			var position = 0;
			for (var i = 0; i < dashPattern.Length; i++)
			{
				for (var j = 0; j < dashPattern[i]; j++)
				{
					texels[position++] = i % 2 == 0 ? byte.MaxValue : byte.MinValue;
				}
			}
			return SharpdxExt.CreateTexture1DSrv(device, texels, Format.R8_UNorm);
		}
	}
}
