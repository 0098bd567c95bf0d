using SharpDX.Direct3D11;
using TelteRel.Interface;

namespace TelteRel.Core.Presenters.Misc
{
	public class VertexMasksBufferWriter : BufferWriter
	{
		public VertexMasksBufferWriter(Device device, DeviceContext context, int capacity)
			: base(device, context, capacity, sizeof(VertexMask), BindFlags.VertexBuffer, ResourceOptionFlags.None)
		{
		}
	}
}
