using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelteRel.Core.WpfRendering;

namespace ImageProviders
{
    internal class SoftwareImageProvider : ISoftwareImageSource, IImageProvider
    {
        private readonly Action sourceChanged;
        private WriteableBitmap bitmap;

        public ImageSource ImageSource => bitmap;

        public SoftwareImageProvider(Action sourceChanged)
        {
            this.sourceChanged = sourceChanged;
        }

        public void SetSize(int width, int height)
        {
            if (bitmap != null && bitmap.PixelWidth == width && bitmap.PixelHeight == height)
            {
                return;
            }
            bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
            sourceChanged();
        }

        public void Update(nint data, int rowPitch, int slicePitch)
        {
            bitmap.WritePixels(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight), data, slicePitch, rowPitch);
        }
    }
}
