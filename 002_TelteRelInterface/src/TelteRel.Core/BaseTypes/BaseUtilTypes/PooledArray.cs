using System;
using System.Buffers;

namespace TelteRel.Core.BaseTypes.BaseUtilTypes
{
	public readonly struct PooledArray<T> : IDisposable
	{
		public readonly T[] Array;

		public readonly int Size;

		private PooledArray(T[] array, int size)
		{
			Array = array;
			Size = size;
		}

		public static PooledArray<T> Rent(int size)
		{
			return new PooledArray<T>(ArrayPool<T>.Shared.Rent(size), size);
		}

		public void Dispose()
		{
			ArrayPool<T>.Shared.Return(Array);
		}
	}
}
