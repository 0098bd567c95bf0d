using System.Runtime.InteropServices;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	[StructLayout(LayoutKind.Explicit, Size = 32)]
	public struct ColorMaskParams
	{
		[FieldOffset(0)]
		private readonly SharpDX.Color4 maskColor;

		[FieldOffset(16)]
		private readonly float threshold;

		[FieldOffset(20)]
		private readonly int isEnabled;

		public ColorMaskParams(Color4? highlightColor, float threshold = 0f)
		{
			this.maskColor = highlightColor.HasValue ? highlightColor.Value.ToColor4() : default;
			this.threshold = threshold;
			this.isEnabled = highlightColor.HasValue ? 1 : 0;
		}

		public ColorMaskParams(int dataIndex, float threshold)
		{
			this.maskColor = SharpdxExt.GetPickColorByValue(dataIndex);
			this.threshold = threshold;
			this.isEnabled = 1;
		}
	}
}
