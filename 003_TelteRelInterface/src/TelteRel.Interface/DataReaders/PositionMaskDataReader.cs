/*
 * Base for position and mask sources: subclasses fill an updater in InitializeResources and report
 * later changes as writers through DataChanged.
 */
namespace TelteRel.Interface.DataReaders
{
    public abstract class PositionMaskDataReader : IDataReader<IPositionMaskDataWriter>
    {
	    public event DataChangedDelegate<IPositionMaskDataWriter> DataChanged;

	    protected void OnDataChanged(IPositionMaskDataWriter dataWriter)
	    {
		    DataChanged?.Invoke(this, dataWriter);
	    }
	    
        public abstract void InitializeResources(IPositionMaskDataReaderUpdater updater);
    }
}
