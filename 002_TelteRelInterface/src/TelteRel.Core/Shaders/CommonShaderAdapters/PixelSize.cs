using System.Runtime.InteropServices;

namespace TelteRel.Core.Shaders.CommonShaderAdapters;

[StructLayout(LayoutKind.Explicit, Size = 16)]
public struct PixelSize
{
	[FieldOffset(0)] public float width;
	[FieldOffset(4)] public float height;

	public PixelSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}
}
