/*
 * Sixteen-byte constant block with billboard width and height in pixels, plus an alignment vector
 * at byte 8. The two-argument constructor makes a square size.
 */
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	[StructLayout(LayoutKind.Explicit, Size = 16)]
	public struct BillboardingParams
	{
		public BillboardingParams(int widthPixels, int heightPixels, Vector2F alignment)
		{
			this.widthPixels = widthPixels;
			this.heightPixels = heightPixels;
			this.alignment = alignment;
		}

		public BillboardingParams(int sizePixels, Vector2F alignment)
		{
			this.widthPixels = sizePixels;
			this.heightPixels = sizePixels;
			this.alignment = alignment;
		}

		[FieldOffset(0)]
		private readonly int widthPixels;

		[FieldOffset(4)]
		private readonly int heightPixels;

		[FieldOffset(8)]
		private readonly Vector2F alignment;
	}
}
