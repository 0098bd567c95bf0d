using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelteRel.Core.Legend.Previews.Trackers;
using TelteRel.Interface;
using TelteRel.Interface.PresentationData.BaseTypes;
using Bitmap = System.Drawing.Bitmap;
using GdiPixelFormat = System.Drawing.Imaging.PixelFormat;
using ImageLockMode = System.Drawing.Imaging.ImageLockMode;
using Rectangle = System.Drawing.Rectangle;

namespace TelteRel.WpfControl.Legend
{
    public class WpfLegendItem : BaseNotifyProperty, IDisposable
    {
        private readonly BasePreviewTracker previewTracker;
        private ImageSource preview;

        public RenderData RenderData { get; }

        public ImageSource Preview => preview ?? (preview = ToBitmapSource(previewTracker.Preview));

        internal WpfLegendItem(RenderData renderData, BasePreviewTracker previewTracker)
        {
            RenderData = renderData;
            this.previewTracker = previewTracker;
            previewTracker.PreviewChanged += OnPreviewChanged;
        }

        public void Dispose()
        {
            previewTracker.PreviewChanged -= OnPreviewChanged;
            previewTracker.Dispose();
        }

        private void OnPreviewChanged()
        {
            preview = null;
            OnPropertyChanged(nameof(Preview));
        }

        private static BitmapSource ToBitmapSource(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, GdiPixelFormat.Format32bppArgb);
            try
            {
                var source = BitmapSource.Create(bitmap.Width, bitmap.Height, 96, 96, PixelFormats.Bgra32, null, data.Scan0, data.Stride * bitmap.Height, data.Stride);
                source.Freeze();
                return source;
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }
    }
}
