/*
 * Fixed 160-byte view parameter layout holding view and normal matrices, a four-component scale
 * vector, near and far planes and a perspective flag.
 */
using System.Runtime.InteropServices;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Shaders.CommonShaderAdapters;

[StructLayout(LayoutKind.Explicit, Size = Size)]
public struct ViewParams
{
	private const int Size = 160;

	[FieldOffset(0)] public Matrix4F ViewTransform;
	[FieldOffset(64)] public Matrix4F NormalTransform;
	[FieldOffset(128)] public Vector4<DataScale> Scales;
	/// <summary>
	/// These four private ints share bytes 128 to 143 with Scales, so each one gives an int view of
	/// a scale component's storage, and writing one changes Scales.
	/// </summary>
	[FieldOffset(128)] private int scaleX;
	[FieldOffset(132)] private int scaleY;
	[FieldOffset(136)] private int scaleZ;
	[FieldOffset(140)] private int scaleW;
	[FieldOffset(144)] public float NearPlane;
	[FieldOffset(148)] public float FarPlane;
	[FieldOffset(152)] public bool IsPerspective;
}
