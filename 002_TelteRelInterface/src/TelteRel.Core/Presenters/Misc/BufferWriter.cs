using System;
using TelteRel.Interface.DataReaders;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace TelteRel.Core.Presenters.Misc
{
	public abstract class BufferWriter : IResourceWriter1D, IDisposable
	{
		private readonly Device device;

		private readonly DeviceContext context;

		private readonly int elementSize;

		private readonly BindFlags bindFlags;

		private readonly ResourceOptionFlags optionFlags;

		private int capacity;

		private (int Start, int End)? changes;

		public Buffer Buffer;

		public VertexBufferBinding VertexBufferBinding;

		public BufferWriter LinkedWriter;

		public bool IsInitialized { get; private set; }

		protected BufferWriter(Device device, DeviceContext context, int capacity, int elementSize, BindFlags bindFlags, ResourceOptionFlags optionFlags)
		{
			this.device = device;
			this.context = context;
			this.capacity = capacity;
			this.elementSize = elementSize;
			this.bindFlags = bindFlags;
			this.optionFlags = optionFlags;
		}

		public void SetCapacity(int newCapacity)
		{
			if (newCapacity == capacity)
			{
				return;
			}

			capacity = newCapacity;
			ReleaseBuffer();
			IsInitialized = false;
			AddChanges(0, capacity * elementSize);
			LinkedWriter?.SetCapacity(newCapacity);
		}

		public void UpdateResource(IntPtr data)
		{
			CheckResource();
			context.UpdateSubresource(new DataBox(data), Buffer);
			IsInitialized = true;
			AddChanges(0, capacity * elementSize);
		}

		public void UpdateResource(IntPtr data, int destinationByteOffset, int byteLength)
		{
			if (byteLength <= 0)
			{
				return;
			}

			if (destinationByteOffset < 0 || destinationByteOffset + byteLength > capacity * elementSize)
			{
				throw new ArgumentOutOfRangeException(nameof(byteLength));
			}

			CheckResource();
			context.UpdateSubresource(new DataBox(data), Buffer, 0,
				new ResourceRegion(destinationByteOffset, 0, 0, destinationByteOffset + byteLength, 1, 1));
			IsInitialized = true;
			AddChanges(destinationByteOffset, destinationByteOffset + byteLength);
		}

		public void CheckResource()
		{
			if (Buffer != null)
			{
				return;
			}

			Buffer = new Buffer(device, Math.Max(capacity, 1) * elementSize, ResourceUsage.Default, bindFlags, CpuAccessFlags.None, optionFlags, 0);
			VertexBufferBinding = new VertexBufferBinding(Buffer, elementSize, 0);
		}

		public (int Start, int End)? ResetChanges()
		{
			var result = changes;
			changes = null;
			return result;
		}

		private void AddChanges(int start, int end)
		{
			changes = changes == null
				? (start, end)
				: (Math.Min(start, changes.Value.Start), Math.Max(end, changes.Value.End));
		}

		private void ReleaseBuffer()
		{
			Buffer?.Dispose();
			Buffer = null;
			VertexBufferBinding = default;
		}

		public void Dispose()
		{
			ReleaseBuffer();
		}
	}
}
