using System;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace TelteRel.Core.BaseTypes.BaseUtilTypes
{
	public unsafe class VertexBufferBindingCache<T> : IDisposable
		where T : unmanaged
	{
		private readonly Device device;

		private readonly DeviceContext context;

		private Buffer buffer;

		private int capacity;

		public VertexBufferBindingCache(Device device)
		{
			this.device = device;
			this.context = device.ImmediateContext;
		}

		public VertexBufferBinding UpdateVertices(T[] vertices)
		{
			fixed (T* data = vertices)
			{
				return UpdateVertices(data, vertices.Length);
			}
		}

		public VertexBufferBinding UpdateVertices(T* vertices, int count)
		{
			if (count > capacity)
			{
				buffer?.Dispose();
				capacity = count;
				buffer = new Buffer(device, sizeof(T) * count, ResourceUsage.Default, BindFlags.VertexBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
			}
			if (count > 0)
			{
				context.UpdateSubresource(new DataBox((IntPtr)vertices), buffer, 0, new ResourceRegion(0, 0, 0, sizeof(T) * count, 1, 1));
			}
			return new VertexBufferBinding(buffer, sizeof(T), 0);
		}

		public void Dispose()
		{
			buffer?.Dispose();
		}
	}
}
