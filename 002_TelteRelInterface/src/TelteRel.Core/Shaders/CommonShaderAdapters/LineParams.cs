using System.Runtime.InteropServices;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	[StructLayout(LayoutKind.Explicit, Size = 16)]
	public struct LineParams
	{
		[FieldOffset(0)]
		private readonly float thickness;

		public LineParams(float thickness)
		{
			this.thickness = thickness;
		}
	}
}
