using System.Runtime.InteropServices;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Interface.UtilityTypes;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	[StructLayout(LayoutKind.Explicit, Size = 64)]
	public struct LightParams
	{
		[FieldOffset(0)]
		private SharpDX.Color4 specularColor;

		[FieldOffset(16)]
		private SharpDX.Color4 rimColor;

		[FieldOffset(32)]
		private Vector3F diffuseLightPosition;

		[FieldOffset(44)]
		private int isEnabled;

		[FieldOffset(48)]
		private Vector3F specularLightPosition;

		public static LightParams CreateDisabledLight()
		{
			return new LightParams();
		}

		public static LightParams CreateLight(Light light)
		{
			return new LightParams
			{
				specularColor = light.SpecularColor.ToColor4(),
				rimColor = light.RimColor.ToColor4(),
				diffuseLightPosition = light.DiffuseLightPosition,
				isEnabled = 1,
				specularLightPosition = light.SpecularLightPosition
			};
		}
	}
}
