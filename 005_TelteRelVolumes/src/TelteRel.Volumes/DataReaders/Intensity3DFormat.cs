/*
 * Enumerates three 3D intensity storage formats: compressed byte, compressed short and float.
 */
namespace TelteRel.Volumes.DataReaders
{
    public enum Intensity3DFormat
    {
        CompressedByte,
        CompressedShort,
        Float
    }

}
