/*
 * Sixteen-byte constant block holding one int count at offset 0, with the rest as padding.
 */
using System.Runtime.InteropServices;

namespace ComputeData
{
	[StructLayout(LayoutKind.Explicit, Size = 16)]
	internal struct ComputeParams
	{
		public ComputeParams(int count)
		{
			this.count = count;
		}

		[FieldOffset(0)]
		private readonly int count;
	}
}
