/*
 * Writes content through the IPositionMaskDataReaderUpdater it is given.
 */
namespace TelteRel.Interface.DataReaders
{
	public interface IPositionMaskDataWriter
	{
		void Write( IPositionMaskDataReaderUpdater updater );
	}
}
