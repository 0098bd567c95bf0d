// Stand-in for SharpDX.Direct3D9 (a device API that no registry serves): only the members
// TelteRel.Core calls. There is no Direct3D 9 here: Direct3DEx lists no adapter, so no device is made.
using System;
using System.Collections.Generic;

namespace SharpDX.Direct3D9
{
	public enum Format
	{
		Unknown = 0,
		A8R8G8B8 = 21
	}

	public enum Usage
	{
		RenderTarget = 1
	}

	public enum Pool
	{
		Default = 0
	}

	public enum SwapEffect
	{
		Discard = 1
	}

	public enum PresentInterval
	{
		Default = 0
	}

	public enum DeviceType
	{
		Hardware = 1
	}

	[Flags]
	public enum CreateFlags
	{
		FpuPreserve = 0x2,
		Multithreaded = 0x4,
		HardwareVertexProcessing = 0x40
	}

	public class PresentParameters
	{
		public bool Windowed { get; set; }

		public SwapEffect SwapEffect { get; set; }

		public PresentInterval PresentationInterval { get; set; }

		public int BackBufferHeight { get; set; }

		public int BackBufferWidth { get; set; }

		public Format BackBufferFormat { get; set; }
	}

	public class AdapterDetails
	{
		public int DeviceId { get; set; }
	}

	public class AdapterInformation
	{
		public AdapterDetails Details { get; } = new AdapterDetails();
	}

	public class Resource : IDisposable
	{
		public void Dispose()
		{
		}
	}

	public class Surface : Resource
	{
		public IntPtr NativePointer => IntPtr.Zero;
	}

	public class Texture : Resource
	{
		public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool, ref IntPtr sharedHandle)
		{
			throw new NotSupportedException("Direct3D 9 is not available.");
		}

		public Surface GetSurfaceLevel(int level)
		{
			throw new NotSupportedException("Direct3D 9 is not available.");
		}
	}

	public class Direct3DEx : IDisposable
	{
		public IReadOnlyList<AdapterInformation> AdaptersEx { get; } = new AdapterInformation[0];

		public void Dispose()
		{
		}
	}

	public class Device : IDisposable
	{
		public void Dispose()
		{
		}
	}

	public class DeviceEx : Device
	{
		public DeviceEx(Direct3DEx direct3D, int adapter, DeviceType deviceType, IntPtr focusWindow, CreateFlags createFlags, params PresentParameters[] presentParameters)
		{
			throw new NotSupportedException("Direct3D 9 is not available.");
		}
	}
}
