using System;
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;

namespace TelteRel.Tests
{
	// GPU-side stand-in for the value data readers: a byte buffer of count elements of elementSize bytes
	internal sealed class ValueDataBuffer : IResourceWriter1D
	{
		private readonly int elementSize;
		public byte[] Bytes;
		public bool Written;

		public ValueDataBuffer(int elementSize, int count)
		{
			this.elementSize = elementSize;
			Bytes = new byte[elementSize * count];
		}

		public void SetCapacity(int capacity) => Array.Resize(ref Bytes, capacity * elementSize);

		public void UpdateResource(IntPtr data)
		{
			Marshal.Copy(data, Bytes, 0, Bytes.Length);
			Written = true;
		}

		public void UpdateResource(IntPtr data, int destinationByteOffset, int byteLength)
		{
			Marshal.Copy(data, Bytes, destinationByteOffset, byteLength);
			Written = true;
		}

		public float[] Floats()
		{
			var result = new float[Bytes.Length / 4];
			Buffer.BlockCopy(Bytes, 0, result, 0, Bytes.Length);
			return result;
		}

		public int[] Ints()
		{
			var result = new int[Bytes.Length / 4];
			Buffer.BlockCopy(Bytes, 0, result, 0, Bytes.Length);
			return result;
		}

		public Vector3F[] Vectors()
		{
			float[] floats = Floats();
			var result = new Vector3F[floats.Length / 3];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = new Vector3F(floats[3 * i], floats[3 * i + 1], floats[3 * i + 2]);
			}
			return result;
		}
	}

	// The six buffers a value surface reader writes: positions, normals, values, indices, wireframe indices, vertex masks
	internal sealed class ValueSurfaceBuffers
	{
		public readonly ValueDataBuffer Positions, Normals, Values, Indices, Wireframe, Masks;

		public ValueSurfaceBuffers(int vertexCount, int indexCount, int wireframeCount)
		{
			Positions = new ValueDataBuffer(12, vertexCount);
			Normals = new ValueDataBuffer(12, vertexCount);
			Values = new ValueDataBuffer(4, vertexCount);
			Indices = new ValueDataBuffer(4, indexCount);
			Wireframe = new ValueDataBuffer(4, wireframeCount);
			Masks = new ValueDataBuffer(1, vertexCount);
		}

		public void Fill(TelteRel.ValueData.DataReaders.ValueSurfaceDataReader reader)
			=> reader.InitializeResources(Positions, Normals, Values, Indices, Wireframe, Masks);

		public void Apply(TelteRel.ValueData.DataReaders.IValueSurfaceDataWriter writer)
			=> writer.Write(Positions, Normals, Values, Indices, Wireframe, Masks);
	}
}
