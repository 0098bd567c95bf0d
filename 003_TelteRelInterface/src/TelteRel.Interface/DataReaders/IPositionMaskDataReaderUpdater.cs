/*
 * Supplies writers for positions and vertex mask, and sets the draw region.
 */
namespace TelteRel.Interface.DataReaders
{
	public interface IPositionMaskDataReaderUpdater
	{
		IResourceWriter1D PositionsWriter { get; }
		IResourceWriter1D VertexMaskWriter { get; }
		void SetDrawRegion( DrawRegion drawRegion );
	}
}
