using System;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace TelteRel.Core.Shaders.BaseTypes
{
	public class VertexConstantBuffer<T> : IDisposable
		where T : struct
	{
		private readonly DeviceContext context;

		private readonly Buffer buffer;

		private readonly int slot;

		public VertexConstantBuffer(Device device, int slot)
		{
			this.context = device.ImmediateContext;
			this.slot = slot;
			this.buffer = new Buffer(device, Utilities.SizeOf<T>(), ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
		}

		public void Set(ref T value)
		{
			context.UpdateSubresource(ref value, buffer);
			context.VertexShader.SetConstantBuffer(slot, buffer);
		}

		public void Dispose()
		{
			buffer.Dispose();
		}
	}
}
