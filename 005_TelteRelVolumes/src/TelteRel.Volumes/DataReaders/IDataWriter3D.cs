/*
 * Defines a two-part contract: an IDataWriter3D is handed an IResourceWriter3D in Write and passes
 * 3D data to it through pointer-based UpdateResource calls, with or without a DataSegment3D.
 */
namespace TelteRel.Volumes.DataReaders
{
    public interface IDataWriter3D
    {
        void Write(IResourceWriter3D writer);
    }

    public interface IResourceWriter3D
    {
        void UpdateResource(System.IntPtr data, int rowPitch, int depthSlice);
        void UpdateResource(System.IntPtr data, DataSegment3D segment, int rowPitch, int depthSlice);
    }
}
