/*
 * ByteArrayBGRA32RasterImageReader holds a caller-supplied byte buffer of 4-byte BGRA pixels. When
 * a resource is initialized, it uploads the whole buffer in one call with a row pitch derived from
 * the image width.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.DataReaders
{
    public class ByteArrayBGRA32RasterImageReader : RasterImage2DReader
    {
        private readonly byte[] data;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ByteArrayBGRA32RasterImageReader(byte[] data, int width, int height) :
            base(width, height, RasterImage2DFormat.Bgra32)
        {
            this.data = data ?? throw new ArgumentException("data must not be null.");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitializeResource(IResourceWriter2D resourceWriter)
        {
            int sizeOf = 4;
            // The row pitch is 4 bytes times the width, e.g. 400 for a width of 100; the call goes
            // to the generic 2D extension, which pins data[0].
            resourceWriter.UpdateResource(this.data, sizeOf * base.Description.Width);
        }
    }
}
