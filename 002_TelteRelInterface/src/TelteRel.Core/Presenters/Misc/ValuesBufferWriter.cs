using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Misc
{
	public class ValuesBufferWriter : BufferWriter
	{
		public ValuesBufferWriter(Device device, DeviceContext context, int capacity)
			: base(device, context, capacity, sizeof(float), BindFlags.VertexBuffer | BindFlags.UnorderedAccess, ResourceOptionFlags.BufferAllowRawViews)
		{
		}
	}
}
