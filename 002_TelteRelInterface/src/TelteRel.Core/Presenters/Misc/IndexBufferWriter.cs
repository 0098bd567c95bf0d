using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Misc
{
	public class IndexBufferWriter : BufferWriter
	{
		public IndexBufferWriter(Device device, DeviceContext context, int capacity)
			: base(device, context, capacity, sizeof(int), BindFlags.IndexBuffer | BindFlags.UnorderedAccess, ResourceOptionFlags.BufferAllowRawViews)
		{
		}
	}
}
