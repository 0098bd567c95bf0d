using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using TelteRel.Core.WpfRendering;

namespace ImageProviders
{
    internal class D3DImageProvider : ID3D9ImageSource, IImageProvider
    {
        private readonly D3DImage image;
        private readonly Action frontBufferAvailable;

        public ImageSource ImageSource => image;

        public D3DImageProvider(Action frontBufferAvailable)
        {
            this.frontBufferAvailable = frontBufferAvailable;
            image = new D3DImage();
            image.IsFrontBufferAvailableChanged += OnIsFrontBufferAvailableChanged;
        }

        public void SetBackBuffer(nint surface)
        {
            image.Lock();
            image.SetBackBuffer(D3DResourceType.IDirect3DSurface9, surface, true);
            image.Unlock();
        }

        public void Invalidate()
        {
            if (!image.IsFrontBufferAvailable || image.PixelWidth == 0 || image.PixelHeight == 0)
            {
                return;
            }
            image.Lock();
            image.AddDirtyRect(new Int32Rect(0, 0, image.PixelWidth, image.PixelHeight));
            image.Unlock();
        }

        public void ClearBackBuffer()
        {
            image.Lock();
            image.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero, true);
            image.Unlock();
        }

        public void Free()
        {
            image.IsFrontBufferAvailableChanged -= OnIsFrontBufferAvailableChanged;
        }

        private void OnIsFrontBufferAvailableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                frontBufferAvailable();
            }
        }
    }
}
