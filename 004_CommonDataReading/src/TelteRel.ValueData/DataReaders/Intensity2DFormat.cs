/*
 * Three choices of element type for storing two-dimensional intensity data.
 */
namespace TelteRel.ValueData.DataReaders
{
    public enum Intensity2DFormat
    {
        CompressedByte,
        CompressedShort,
        Float
    }
}
