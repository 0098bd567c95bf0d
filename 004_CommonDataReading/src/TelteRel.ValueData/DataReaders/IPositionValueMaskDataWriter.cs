/*
 * Contract for writing positions, values and masks into three separate one-dimensional resource
 * writers.
 */
using TelteRel.Interface.DataReaders;

namespace TelteRel.ValueData.DataReaders
{
    public interface IPositionValueMaskDataWriter
    {
        void Write(IResourceWriter1D positionsWriter, IResourceWriter1D valuesWriter, IResourceWriter1D masksWriter);
    }
}
