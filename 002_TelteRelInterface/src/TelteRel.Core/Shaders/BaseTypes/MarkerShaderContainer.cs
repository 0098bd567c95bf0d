#region Using

#endregion

namespace ShaderContainers
{
	#region Using

	using TelteRel.Core.Shaders.BaseTypes;

	#endregion

	internal class MarkerShaderContainer : BaseShaderContainer<MarkerShaderContainer> { }
}
