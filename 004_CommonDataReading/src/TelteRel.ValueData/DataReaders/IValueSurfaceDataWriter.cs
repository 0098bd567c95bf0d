/*
 * Contract for writing surface positions, normals, values, indices, wireframe indices and vertex
 * masks, each into its own one-dimensional resource writer.
 */
using TelteRel.Interface.DataReaders;

namespace TelteRel.ValueData.DataReaders
{
    public interface IValueSurfaceDataWriter
    {
        void Write(IResourceWriter1D positionsWriter, IResourceWriter1D normalWriter, IResourceWriter1D valueWriter, IResourceWriter1D indexWriter, IResourceWriter1D wireframeIndexWriter, IResourceWriter1D vertexMasksWriter);
    }
}
