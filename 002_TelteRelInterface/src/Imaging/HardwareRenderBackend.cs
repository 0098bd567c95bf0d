using System;
using TelteRel.Core.WpfRendering;
using Direct3DDeviceCache;
using SharpDX.Direct3D9;
using Texture2D = SharpDX.Direct3D11.Texture2D;

namespace Imaging
{
	internal class HardwareRenderBackend : ITextureConsumer
	{
		private readonly ID3D9ImageSource imageSource;
		private readonly DeviceCache.IDeviceLease deviceLease;
		private Texture sharedTexture;
		private Surface surface;

		public HardwareRenderBackend(IImageSourceInitializer imageSourceInitializer, DeviceCache.IDeviceLease deviceLease)
		{
			imageSource = imageSourceInitializer.SetupHardwareSource();
			this.deviceLease = deviceLease;
		}

		public void SetTexture(Texture2D texture)
		{
			ReleaseTexture();
			var description = texture.Description;
			IntPtr sharedHandle;
			using (var resource = texture.QueryInterface<SharpDX.DXGI.Resource>())
			{
				sharedHandle = resource.SharedHandle;
			}
			sharedTexture = new Texture(deviceLease.GetDevice(), description.Width, description.Height, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default, ref sharedHandle);
			surface = sharedTexture.GetSurfaceLevel(0);
			imageSource.SetBackBuffer(surface.NativePointer);
		}

		public void Reset()
		{
			imageSource.Invalidate();
		}

		public void SetDisposePending(bool disposing)
		{
			imageSource.ClearBackBuffer();
			ReleaseTexture();
			deviceLease.Dispose();
			imageSource.Free();
		}

		private void ReleaseTexture()
		{
			surface?.Dispose();
			surface = null;
			sharedTexture?.Dispose();
			sharedTexture = null;
		}
	}
}
