/*
 * Translates SharpDX DXGI pixel formats into the library's BinaryTextureDataFormat through a
 * lookup table, which the static constructor fills before any call can read it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SharpDX.DXGI;

namespace DxgiFormatMapping
{
    internal static class FormatExtensions
    {
        private static readonly Dictionary<Format, TelteRel.Core.BinaryTextureDataFormat> formatMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelteRel.Core.BinaryTextureDataFormat ToBinaryTextureDataFormat(this Format bitmapDataFormat)
        {
            if(formatMap.TryGetValue(bitmapDataFormat, out TelteRel.Core.BinaryTextureDataFormat result))
            {
                return result;
            }
            // Only B8G8R8A8_UNorm is in the table, so any other format, R8G8B8A8_UNorm for
            // example, ends here.
            throw new ArgumentException("Invalid data format");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static FormatExtensions()
        {
            formatMap = new Dictionary<Format, TelteRel.Core.BinaryTextureDataFormat>()
            {
                { Format.B8G8R8A8_UNorm, TelteRel.Core.BinaryTextureDataFormat.B8G8R8A8_UInt }
            };
        }
    }
}
