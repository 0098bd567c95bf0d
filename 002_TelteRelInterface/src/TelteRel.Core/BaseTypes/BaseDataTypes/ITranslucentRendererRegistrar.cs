using TelteRel.Interface.Data;

namespace TelteRel.Core.BaseTypes.BaseDataTypes;

/// <summary>
/// Registers translucent data renderer and distance to it for later rendering.
/// </summary>
public interface ITranslucentRendererRegistrar
{
	/// <summary>
	/// Registers translucent data renderer and distance to it for later rendering.
	/// </summary>
	void AddForTranslucentRendering(ITranslucentRenderer translucentRenderer, Vector3F dataCenter);
}
