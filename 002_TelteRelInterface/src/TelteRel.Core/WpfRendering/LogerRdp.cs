/*
 * Writes timestamped debug lines to the console and to a shared Logger, and lets the logger's
 * content be saved.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Direct3DDeviceCache;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using TelteRel.Core.BaseTypes.BaseUtilTypes.Debug;
using Device = SharpDX.Direct3D9.Device;
using Device11 = SharpDX.Direct3D11.Device;
using Rectangle = SharpDX.Rectangle;
using Resource = SharpDX.Direct3D9.Resource;
using Texture2D = SharpDX.Direct3D11.Texture2D;
using Format = SharpDX.Direct3D9.Format;

namespace TelteRel.Core.WpfRendering
{
    public static class LogerRdp
    {
        private static readonly Logger logger = new Logger(10000);
        /// <summary>
        /// Conditional("Disabled") removes calls to Log at compile time unless the calling code
        /// defines a Disabled symbol. By default nothing is logged, while Save still calls the
        /// logger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("Disabled")]
        public static void Log(string message)
        {
            // Environment.TickCount gives milliseconds since system start, so lines can be ordered
            // and timed relative to each other.
            var line = Environment.TickCount.ToString() + " " + message;
            System.Console.WriteLine(line);
            logger.Log(line, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save()
        {
            logger.TrySaveContent();
        }
    }
}
