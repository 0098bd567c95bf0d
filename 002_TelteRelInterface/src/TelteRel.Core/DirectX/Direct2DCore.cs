/*
 * Builds a Direct2D device context and a shared DirectWrite factory over an existing DXGI device,
 * so 2D drawing and text use that same GPU device. The single-threaded Direct2D factory must exist
 * first, because the Direct2D device is created from it and the context from that device. Dispose
 * releases all four objects.
 */
using System.Runtime.CompilerServices;
using SharpDX.Direct2D1;

namespace TelteRel.Core.DirectX
{
	public class Direct2DCore : System.IDisposable
	{
		private readonly SharpDX.Direct2D1.Factory1 factory;

		private readonly SharpDX.Direct2D1.Device device;

		public readonly SharpDX.DirectWrite.Factory DirectWriteFactory;

		public readonly SharpDX.Direct2D1.DeviceContext DeviceContext;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Direct2DCore(SharpDX.DXGI.Device dxgiDevice)
		{
			factory = new SharpDX.Direct2D1.Factory1(SharpDX.Direct2D1.FactoryType.SingleThreaded);
			DirectWriteFactory = new SharpDX.DirectWrite.Factory(SharpDX.DirectWrite.FactoryType.Shared);
			device = new SharpDX.Direct2D1.Device(factory, dxgiDevice);
			DeviceContext = new SharpDX.Direct2D1.DeviceContext(device, DeviceContextOptions.None);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			DirectWriteFactory.Dispose();
			factory.Dispose();
			device.Dispose();
			DeviceContext.Dispose();
		}
	}
}
