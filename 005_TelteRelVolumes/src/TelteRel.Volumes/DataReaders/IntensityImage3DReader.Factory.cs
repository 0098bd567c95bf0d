/*
 * Fixes the Intensity3DFormat for each element type of an array-backed reader: float maps to
 * Float, short to CompressedShort and byte to CompressedByte. Width, height and the optional value
 * range pass through unchanged, and the base class derives depth from the array length; omitting
 * the range leaves it null.
 */
using TelteRel.Interface.DataReaders;

namespace TelteRel.Volumes.DataReaders
{
    public class FloatIntensityImage3DReader : ArrayIntensityImage3DReader<float>
    {
        public FloatIntensityImage3DReader(float[] data, int width, int height, DenormalizationRange? valueRange = default)
            : base(data, width, height, Intensity3DFormat.Float, valueRange)
        { }
    }

    public class ShortIntensityImage3DReader : ArrayIntensityImage3DReader<short>
    {
        public ShortIntensityImage3DReader(short[] data, int width, int height, DenormalizationRange? valueRange = default)
            : base(data, width, height, Intensity3DFormat.CompressedShort, valueRange)
        { }
    }

    public class ByteIntensityImage3DReader : ArrayIntensityImage3DReader<byte>
    {
        public ByteIntensityImage3DReader(byte[] data, int width, int height, DenormalizationRange? valueRange = default)
            : base(data, width, height, Intensity3DFormat.CompressedByte, valueRange)
        { }
    }
}
