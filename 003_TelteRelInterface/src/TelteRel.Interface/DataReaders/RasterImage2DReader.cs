/*
 * Raster image reader base that keeps a transparency flag next to the inherited image description.
 * The three-argument constructor chains to another overload, passing false as the fourth argument.
 */
using System;
using System.Collections.Generic;

namespace TelteRel.Interface.DataReaders
{
    public abstract partial class RasterImage2DReader : Image2DReader
    {
        private readonly bool isTransparent;
        public bool IsTransparent => isTransparent;

        protected RasterImage2DReader(int width, int height, RasterImage2DFormat imageFormat) :
            this(width, height, imageFormat, false)
        { }
    
        /// <summary>
        /// Maps each raster format to a pixel format and a transparency flag; of the three entries,
        /// only Bgra32 is marked transparent.
        /// </summary>
        private static readonly Dictionary<RasterImage2DFormat, (Image2DPixelFormat format, bool isTransparent)>
            formatMatch = new Dictionary<RasterImage2DFormat, (Image2DPixelFormat format, bool isTransparent)>
            {
                {RasterImage2DFormat.Bgra32, (Image2DPixelFormat.Bgra32, true)},
                {RasterImage2DFormat.Bgr32, (Image2DPixelFormat.Bgr32, false)},
                {RasterImage2DFormat.Byte, (Image2DPixelFormat.Byte, false)},
            };
    }
}
