using System.Runtime.InteropServices;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Shaders.CommonShaderAdapters;

[StructLayout(LayoutKind.Explicit, Size = 16)]
public struct DataScaleParameters
{
	[FieldOffset(0)] public Vector3F DataScaleTypeFactor;

	public DataScaleParameters(Vector3F dataScaleTypeFactor)
	{
		DataScaleTypeFactor = dataScaleTypeFactor;
	}
}
