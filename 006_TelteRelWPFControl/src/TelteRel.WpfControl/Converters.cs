/*
 * Extension methods that convert colors between the engine's Color4 and WPF Color channel by
 * channel, and that wrap raw texture bytes as a WPF BitmapSource.
 */
using TelteRel.Core;
using TelteRel.Interface.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TelteRel.WpfControl
{
    public static class Converters
    {
        public static Color ToWpfColor(this Color4 color)
            => new Color() { A = color.Alpha, R = color.Red, G = color.Green, B = color.Blue };
        public static Color4 ToColor4(this Color color)
            => new Color4(color.R, color.G, color.B, color.A);
        /// <summary>
        /// The data is always read as premultiplied 32-bit BGRA with the texture's own stride, and
        /// dpi supplies the horizontal and vertical resolution.
        /// </summary>
        public static BitmapSource ToBitmapSource(this BinaryTextureData data, Vector2F dpi)
            => BitmapSource.Create(data.PixelsWidth, data.PixelsHeight, dpi.X, dpi.Y, PixelFormats.Pbgra32, null, data.Data, data.StrideInBytes);
    }
}
