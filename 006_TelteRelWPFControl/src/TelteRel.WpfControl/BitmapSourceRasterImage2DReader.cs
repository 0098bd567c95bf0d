/*
 * Adapts a WPF BitmapSource into a RasterImage2DReader. The constructor checks the source and maps
 * its WPF pixel format to the engine's format for the base class. InitializeResource later copies
 * every pixel into one tightly packed byte buffer and hands it to a resource writer. Two static
 * tables drive these mappings and accept only Bgr32, Bgra32 and Gray8.
 */
using TelteRel.Interface.DataReaders;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TelteRel.WpfControl
{
    public class BitmapSourceRasterImage2DReader : RasterImage2DReader
    {
        /// <summary>
        /// Keyed by WPF format; colorByteCount is the bytes per pixel that InitializeResource uses
        /// to work out the row stride.
        /// </summary>
        private static readonly Dictionary<PixelFormat, (int colorByteCount, int rowByteCount, Image2DPixelFormat pixelFormat)> FormatPixelMap;
        /// <summary>
        /// Must keep the same keys as FormatPixelMap, because the constructor indexes
        /// FormatPixelMap without a check once this table has accepted the format.
        /// </summary>
        private static readonly Dictionary<PixelFormat, RasterImage2DFormat> ImageFormatMap;
        private readonly BitmapSource _bitmapSource;
        private readonly (int colorByteCount, int rowByteCount, Image2DPixelFormat pixelFormat) _pixelConfig;

        /// <summary>
        /// The base arguments are evaluated before the body, left to right, so GetWidth rejects a
        /// null source before GetOpenTkPixelFormat reads its Format.
        /// </summary>
        public BitmapSourceRasterImage2DReader(BitmapSource bitmapSource)
            : base(GetWidth(bitmapSource), GetHeight(bitmapSource), GetOpenTkPixelFormat(bitmapSource))
        {
            _bitmapSource = bitmapSource;
            // This lookup cannot miss, because GetOpenTkPixelFormat has already thrown for any
            // format outside the shared key set.
            _pixelConfig = FormatPixelMap[bitmapSource.Format];
        }

        public override void InitializeResource(IResourceWriter2D resourceWriter)
        {
            // The stride has no row padding. For example, a 640x480 Bgra32 source gives 4 * 640 =
            // 2560 bytes per row and a 1,228,800-byte buffer.
            int rowByteCount = _pixelConfig.colorByteCount * _bitmapSource.PixelWidth;
            byte[] buffer = new byte[rowByteCount * _bitmapSource.PixelHeight];
            // The same stride is passed to CopyPixels and to the writer, so both read the rows at
            // identical offsets.
            _bitmapSource.CopyPixels(buffer, rowByteCount, 0);
            resourceWriter.UpdateResource(buffer, rowByteCount);
        }

        private static RasterImage2DFormat GetOpenTkPixelFormat(BitmapSource bitmapSource)
        {
            // Runs during base-constructor argument evaluation, so an unsupported format fails
            // before any field is set.
            if (!ImageFormatMap.TryGetValue(bitmapSource.Format, out RasterImage2DFormat rasterImage2DFormat))
            {
                throw new ArgumentException($"BitmapSource has unsupported format {bitmapSource.Format}");
            }

            return rasterImage2DFormat;
        }

        private static int GetWidth(BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
                throw new NullReferenceException(nameof(bitmapSource));
            return bitmapSource.PixelWidth;
        }

        private static int GetHeight(BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
                throw new NullReferenceException(nameof(bitmapSource));
            return bitmapSource.PixelHeight;
        }

        static BitmapSourceRasterImage2DReader()
        {
            FormatPixelMap = new Dictionary<PixelFormat, (int colorByteCount, int rowByteCount, Image2DPixelFormat pixelFormat)>()
            {
                { PixelFormats.Bgr32, (4, 4, Image2DPixelFormat.Bgr32) },
                { PixelFormats.Bgra32, (4, 4, Image2DPixelFormat.Bgra32) },
                { PixelFormats.Gray8, (1, 4, Image2DPixelFormat.Byte) }
            };
            ImageFormatMap = new Dictionary<PixelFormat, RasterImage2DFormat>()
            {
                { PixelFormats.Bgr32, RasterImage2DFormat.Bgr32 },
                { PixelFormats.Bgra32, RasterImage2DFormat.Bgra32 },
                { PixelFormats.Gray8, RasterImage2DFormat.Byte }
            };
        }
    }
}
