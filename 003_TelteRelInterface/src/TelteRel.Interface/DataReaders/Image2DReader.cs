/*
 * Base for image sources: the description is fixed at construction, and a subclass fills a
 * resource writer in InitializeResource. Later changes go out as writer objects through
 * DataChanged, which does nothing when there are no subscribers.
 */
namespace TelteRel.Interface.DataReaders
{
    public abstract class Image2DReader : BaseNotifyProperty, IDataReader<IDataWriter2D>
    {
        private readonly Image2DDescription description;
        public Image2DDescription Description => description;
        public event DataChangedDelegate<IDataWriter2D> DataChanged;

        protected Image2DReader(Image2DDescription description)
        {
            this.description = description;
        }

        public abstract void InitializeResource(IResourceWriter2D resourceWriter);

        protected void OnDataChanged(IDataWriter2D dataWriter)
        {
            DataChanged?.Invoke(this, dataWriter);
        }

        public override string ToString() => Description.ToString();
    }

}
