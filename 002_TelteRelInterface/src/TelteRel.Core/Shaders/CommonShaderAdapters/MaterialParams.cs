using System.Runtime.InteropServices;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Interface.UtilityTypes;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	[StructLayout(LayoutKind.Explicit, Size = 48)]
	public struct MaterialParams
	{
		[FieldOffset(0)]
		private readonly float ambientIntensity;

		[FieldOffset(4)]
		private readonly float diffuseIntensity;

		[FieldOffset(8)]
		private readonly float specularIntensity;

		[FieldOffset(12)]
		private readonly float rimIntensity;

		[FieldOffset(16)]
		private readonly float reflectionIntensity;

		[FieldOffset(20)]
		private readonly float opacity;

		[FieldOffset(32)]
		private readonly SharpDX.Color4 color;

		public MaterialParams(RenderMaterial material, float opacity)
			: this(material, opacity, SharpDX.Color4.White)
		{
		}

		public MaterialParams(RenderMaterial material, Color4 color)
			: this(material, color.GetOpacity(), color.ToColor4())
		{
		}

		private MaterialParams(RenderMaterial material, float opacity, SharpDX.Color4 color)
		{
			this.ambientIntensity = material.AmbientIntensity;
			this.diffuseIntensity = material.DiffuseIntensity;
			this.specularIntensity = material.SpecularIntensity;
			this.rimIntensity = material.RimIntensity;
			this.reflectionIntensity = material.ReflectionColorIntensity;
			this.opacity = opacity;
			this.color = color;
		}
	}
}
