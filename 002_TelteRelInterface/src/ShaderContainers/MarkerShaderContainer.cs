/*
 * Names the marker shader entries as string constants: default, bump and OIT pixel shaders, each
 * in a plain and an Ms4 form, plus one OIT vertex shader.
 */
#region Using

#endregion

namespace ShaderContainers
{
	#region Using

	using TelteRel.Core.Shaders.BaseTypes;

	#endregion

	internal class MarkerShaderContainer : BaseShaderContainer<MarkerShaderContainer>
	{
		internal const string DefaultPixelShader = "DefaultPixelShader";
		internal const string DefaultPixelShaderMs4 = "DefaultPixelShaderMs4";
		internal const string BumpPixelShader = "BumpPixelShader";
		internal const string BumpPixelShaderMs4 = "BumpPixelShaderMs4";
		internal const string OitPixelShader = "OitPixelShader";
		internal const string OitPixelShaderMs4 = "OitPixelShaderMs4";
		/// <summary>
		/// Of these constants, only the OIT set includes a vertex shader.
		/// </summary>
		internal const string OitVertexShader = "OitVertexShader";
	}
}
