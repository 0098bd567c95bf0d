/*
 * Depth-stencil modes: off, or depth testing with depth writes either enabled or disabled.
 */
namespace TelteRel.Core.DirectX;

public enum DepthStencilType
{
	Off,
	TestEnabledWriteEnabled,
	TestEnabledWriteDisabled
}
