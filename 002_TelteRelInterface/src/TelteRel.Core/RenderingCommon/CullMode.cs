/*
 * Face culling modes numbered from 1: None is 1, Front 2 and Back 3, so a default zero value
 * matches no member.
 */
namespace TelteRel.Core.RenderingCommon;

public enum CullMode
{
	None = 1,
	Front,
	Back
}
