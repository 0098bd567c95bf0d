/*
 * Rasterizer presets, all solid fill, differing by multisampling and by which faces are culled.
 */
namespace TelteRel.Core.DirectX;

public enum RasterizerType
{
	FillSolidMultisampledCullNone,
	FillSolidMultisampledCullBack,
	FillSolidMultisampledCullFront,
	FillSolidNonMultisampledCullFront
}
