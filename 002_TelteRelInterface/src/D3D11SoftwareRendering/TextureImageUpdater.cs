/*
 * Copies a Direct3D 11 texture's pixels back to the CPU and passes them to a software image
 * source. SetTexture stores the source texture, builds a CPU-readable staging texture with the
 * same width, height and format, and sizes the image source to match. Reset then copies the source
 * into the staging texture on the immediate context, maps it for reading, hands the mapped pointer
 * and pitches to the image source, and unmaps it. SetTexture must run before Reset, because Reset
 * uses both textures.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using Buffer = System.Buffer;
using Device11 = SharpDX.Direct3D11.Device;
using Device9 = SharpDX.Direct3D9.Device;
using Resource = SharpDX.Direct3D9.Resource;
using Texture2D = SharpDX.Direct3D11.Texture2D;

namespace D3D11SoftwareRendering
{
    internal class TextureImageUpdater : Imaging.ITextureConsumer
    {
        private readonly Device11 device;
        private readonly DeviceContext context;
        private readonly TelteRel.Core.WpfRendering.ISoftwareImageSource imageSource;
        private Texture2D stagingTexture;
        private Texture2D sourceTexture;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextureImageUpdater(Device11 device, TelteRel.Core.WpfRendering.ISoftwareImageSource imageSource)
        {
            this.device = device;
            // The immediate context is kept for the copy, map and unmap calls in Reset.
            context = device.ImmediateContext;
            this.imageSource = imageSource;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTexture(Texture2D texture)
        {
            sourceTexture = texture;
            var description = sourceTexture.Description;
            // The staging texture takes its size and format from the source, because CopyResource
            // in Reset needs resources with identical dimensions and compatible formats.
            CreateStagingTexture(description.Width, description.Height, sourceTexture.Description.Format);
            imageSource.SetSize(description.Width, description.Height);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // The CPU cannot read the source texture directly, so it is copied into the staging
            // texture first, which has Read CPU access.
            context.CopyResource(sourceTexture, stagingTexture);
            var box = context.MapSubresource(stagingTexture, 0, MapMode.Read, SharpDX.Direct3D11.MapFlags.None);
            // RowPitch can be larger than the width times the pixel size, so the image source gets
            // the pitch to step from row to row. The pointer stays valid only until the unmap on
            // the next line.
            imageSource.Update(box.DataPointer, box.RowPitch, box.SlicePitch);
            context.UnmapSubresource(stagingTexture, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDisposePending(bool disposing)
        {
            // Releases the staging texture and drops the reference to the source. The source
            // texture itself is not disposed here.
            stagingTexture?.Dispose();
            sourceTexture = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateStagingTexture(int width, int height, Format format)
        {
            // Any earlier staging texture is released, so calling SetTexture again with a new size
            // does not keep the old GPU memory.
            stagingTexture?.Dispose();
            // Direct3D 11 requires Staging usage, Read CPU access and no bind flags for a texture
            // the CPU maps for reading. One sample, one mip level and one array slice mean
            // subresource 0 holds the whole image.
            stagingTexture = new Texture2D(device, new Texture2DDescription
            {
                Width = width,
                Height = height,
                Format = format,
                SampleDescription = new SampleDescription(1, 0),
                ArraySize = 1,
                MipLevels = 1,
                BindFlags = SharpDX.Direct3D11.BindFlags.None,
                CpuAccessFlags = SharpDX.Direct3D11.CpuAccessFlags.Read,
                OptionFlags = ResourceOptionFlags.None,
                Usage = SharpDX.Direct3D11.ResourceUsage.Staging,
            });
        }
    }
}
