/*
 * Fixed 144-byte shader parameter layout: two matrices at bytes 0 and 64, then a bool scale flag
 * at 128, padded to the full size.
 */
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Shaders.CommonShaderAdapters;

[StructLayout(LayoutKind.Explicit, Size = Size)]
public struct CustomTransformParams
{
	private const int Size = 144;

	[FieldOffset(0)] public Matrix4F CustomTransform;
	[FieldOffset(64)] public Matrix4F CustomNormalTransformTransposed;
	[FieldOffset(128)] public bool ScaleEnabled;
}
