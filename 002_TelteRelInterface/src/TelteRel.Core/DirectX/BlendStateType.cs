/*
 * Two blending modes; Off is first, so it is the default zero value.
 */
namespace TelteRel.Core.DirectX;

public enum BlendStateType
{
	Off,
	Enabled
}
