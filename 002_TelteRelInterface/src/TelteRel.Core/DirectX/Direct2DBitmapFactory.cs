using SharpDX.Direct2D1;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using DeviceContext = SharpDX.Direct2D1.DeviceContext;
using PixelFormat = SharpDX.Direct2D1.PixelFormat;
using AlphaMode = SharpDX.Direct2D1.AlphaMode;

namespace TelteRel.Core.DirectX
{
	internal static class Direct2DBitmapFactory
	{
		public static Bitmap1 CreateBitmapFromDxgiSurface(DeviceContext deviceContext, Texture2D texture)
		{
			using (var surface = texture.QueryInterface<Surface>())
			{
				var properties = new BitmapProperties1(
					new PixelFormat(texture.Description.Format, AlphaMode.Premultiplied),
					96f,
					96f,
					BitmapOptions.Target | BitmapOptions.CannotDraw);
				return new Bitmap1(deviceContext, surface, properties);
			}
		}

		public static Bitmap1 CreateBitmapFromRenderTarget(DeviceContext deviceContext, RenderTargetView renderTargetView)
		{
			using (var resource = renderTargetView.Resource)
			using (var texture = resource.QueryInterface<Texture2D>())
			{
				return CreateBitmapFromDxgiSurface(deviceContext, texture);
			}
		}
	}
}
