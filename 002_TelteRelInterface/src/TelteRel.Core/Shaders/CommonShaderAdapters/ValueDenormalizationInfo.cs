using System.Runtime.InteropServices;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	[StructLayout(LayoutKind.Explicit, Size = 16)]
	public struct ValueDenormalizationInfo
	{
		[FieldOffset(0)]
		private readonly float offset;

		[FieldOffset(4)]
		private readonly float multiplier;

		public ValueDenormalizationInfo(float offset, float multiplier)
		{
			this.offset = offset;
			this.multiplier = multiplier;
		}
	}
}
