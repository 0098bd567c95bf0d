/*
 * Immutable carrier for a read-back image: the raw bytes, the pixel width and height, the byte
 * stride between rows and the pixel format. The constructor is internal, so only this assembly
 * creates instances.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Core
{
    public struct BinaryTextureData
    {
        public readonly byte[] Data;
        public readonly BinaryTextureDataFormat Format;
        public readonly int PixelsWidth;
        public readonly int PixelsHeight;
        public readonly int StrideInBytes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal BinaryTextureData(byte[] data, int pixelsWidth, int pixelsHeight, int strideInBytes, BinaryTextureDataFormat format)
        {
            this.Data = data;
            this.PixelsWidth = pixelsWidth;
            this.PixelsHeight = pixelsHeight;
            this.StrideInBytes = strideInBytes;
            this.Format = format;
        }
    }
}
