/*
 * Fixed 32-byte shader parameter layout: texture and normal map sizes at 0 and 8, a float width at
 * 16, an int interpolation type at 20 and a bool at 24.
 */
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Shaders.CommonShaderAdapters;

[StructLayout(LayoutKind.Explicit, Size = Size)]
public struct RasterConstantData
{
	private const int Size = 32;

	[FieldOffset(0)] public Vector2F TextureMapSize;
	[FieldOffset(8)] public Vector2F NormalMapSize;
	[FieldOffset(16)] public float ColorMapTextureWidth;
	[FieldOffset(20)] public int InterpolationType;
	[FieldOffset(24)] public bool IsGrayScale;
}
