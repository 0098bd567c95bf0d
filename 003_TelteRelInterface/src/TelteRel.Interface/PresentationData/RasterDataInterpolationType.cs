/*
 * Chooses raster data interpolation: None or Linear.
 */
namespace TelteRel.Interface.PresentationData
{
	public enum RasterDataInterpolationType
	{
		None,
		Linear
	}
}
