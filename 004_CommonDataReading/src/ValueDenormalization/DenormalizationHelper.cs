/*
 * Maps a pixel format, or an explicit DenormalizationRange, to an offset and multiplier pair,
 * returned either as ValueDenormalizationInfo or as OneAxisBounds. An explicit range always wins,
 * so the format is then not checked at all. Without a range, Float gives (0, 1), Byte (0, 255) and
 * Short (0, 65535), the largest unsigned 8-bit and 16-bit values. Any other format with no range
 * throws an ArgumentException without a message.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;

namespace ValueDenormalization
{
    internal static class DenormalizationHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ValueDenormalizationInfo CreateDenormalizationInfo(Image2DPixelFormat image2DPixelFormat, in DenormalizationRange? denormalizationRange)
        {
            // A given range is used as is, e.g. Offset 10 and Multiplier 2 yield (10, 2) whatever
            // the pixel format.
            if (denormalizationRange != null)
            {
                var withOffsetRange = denormalizationRange.Value;
                return new ValueDenormalizationInfo(withOffsetRange.Offset, withOffsetRange.Multiplier);
            }
            switch (image2DPixelFormat)
            {
                case Image2DPixelFormat.Float:
                    return new ValueDenormalizationInfo(0.0f, 1.0f);
                case Image2DPixelFormat.Byte:
                    return new ValueDenormalizationInfo(0.0f, 255.0f);
                case Image2DPixelFormat.Short:
                    return new ValueDenormalizationInfo(0.0f, 65535.0f);
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Нормализация диапазона из целочисленных типов в float
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OneAxisBounds CreateOneAxisBounds(Image2DPixelFormat image2DPixelFormat, in DenormalizationRange? denormalizationRange)
        {
            // Follows the same choice as CreateDenormalizationInfo, so the two results agree on
            // offset and multiplier for equal input.
            if (denormalizationRange != null)
            {
                var withOffsetRange = denormalizationRange.Value;
                // With an explicit range the last two arguments are 0 and 1, while each format
                // case below passes 0 and 0.
                return new OneAxisBounds(withOffsetRange.Offset, withOffsetRange.Multiplier, 0, 1);
            }
            switch (image2DPixelFormat)
            {
                case Image2DPixelFormat.Float:
                    return new OneAxisBounds(0.0f, 1.0f, 0, 0);
                case Image2DPixelFormat.Byte:
                    return new OneAxisBounds(0.0f, 255.0f, 0, 0);
                case Image2DPixelFormat.Short:
                    return new OneAxisBounds(0.0f, 65535.0f, 0, 0);
                default:
                    // Reached only for a format outside the three cases when no range was given.
                    throw new ArgumentException();
            }
        }
    }
}
