using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Misc
{
	public class PositionsBufferWriter : BufferWriter
	{
		public PositionsBufferWriter(Device device, DeviceContext context, int capacity)
			: base(device, context, capacity, 12, BindFlags.VertexBuffer | BindFlags.UnorderedAccess, ResourceOptionFlags.BufferAllowRawViews)
		{
		}
	}
}
