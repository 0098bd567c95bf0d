using System;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D11.Device;

namespace TelteRel.Volumes.Rendering.Misc
{
    public class VolumeRayCastingTextureContainer : IDisposable
    {
        private readonly Device device;

        private Texture2D backTexture;

        private Texture2D depthTexture;

        public VolumeRayCastingTextureContainer(Device device)
        {
            this.device = device;
        }

        public RenderTargetView BackTextureRtv { get; private set; }

        public ShaderResourceView BackTextureSrv { get; private set; }

        public RenderTargetView DepthTextureRtv { get; private set; }

        public ShaderResourceView DepthTextureSrv { get; private set; }

        public void UpdateBackTexture(int width, int height, SampleDescription sampleDescription)
        {
            if (IsUpToDate(backTexture, width, height, sampleDescription))
                return;
            DisposeTexture(ref backTexture);
            backTexture = CreateTexture(width, height, sampleDescription, Format.R32G32B32A32_Float, out var rtv, out var srv);
            DisposeViews(BackTextureRtv, BackTextureSrv);
            BackTextureRtv = rtv;
            BackTextureSrv = srv;
        }

        public void UpdateDepthTexture(int width, int height, SampleDescription sampleDescription)
        {
            if (IsUpToDate(depthTexture, width, height, sampleDescription))
                return;
            DisposeTexture(ref depthTexture);
            depthTexture = CreateTexture(width, height, sampleDescription, Format.R32_Float, out var rtv, out var srv);
            DisposeViews(DepthTextureRtv, DepthTextureSrv);
            DepthTextureRtv = rtv;
            DepthTextureSrv = srv;
        }

        public void Dispose()
        {
            DisposeViews(BackTextureRtv, BackTextureSrv);
            DisposeViews(DepthTextureRtv, DepthTextureSrv);
            BackTextureRtv = null;
            BackTextureSrv = null;
            DepthTextureRtv = null;
            DepthTextureSrv = null;
            DisposeTexture(ref backTexture);
            DisposeTexture(ref depthTexture);
        }

        private static bool IsUpToDate(Texture2D texture, int width, int height, SampleDescription sampleDescription)
        {
            if (texture == null)
                return false;
            var description = texture.Description;
            return description.Width == width && description.Height == height
                && description.SampleDescription.Count == sampleDescription.Count
                && description.SampleDescription.Quality == sampleDescription.Quality;
        }

        private Texture2D CreateTexture(int width, int height, SampleDescription sampleDescription, Format format,
            out RenderTargetView rtv, out ShaderResourceView srv)
        {
            var texture = new Texture2D(device, new Texture2DDescription
            {
                Width = width,
                Height = height,
                MipLevels = 1,
                ArraySize = 1,
                Format = format,
                SampleDescription = sampleDescription,
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
            rtv = new RenderTargetView(device, texture);
            srv = new ShaderResourceView(device, texture);
            return texture;
        }

        private static void DisposeViews(RenderTargetView rtv, ShaderResourceView srv)
        {
            rtv?.Dispose();
            srv?.Dispose();
        }

        private static void DisposeTexture(ref Texture2D texture)
        {
            texture?.Dispose();
            texture = null;
        }
    }
}
