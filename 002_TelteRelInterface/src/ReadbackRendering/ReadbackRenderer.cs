/*
 * Renders into a render target buffer and copies the resolved result into a staging texture, so
 * the frame can be read back to CPU memory as BGRA bytes with its width, height, row pitch and
 * format.
 */
namespace ReadbackRendering;

using TelteRel.Core;
using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Interface.CameraView;
using DirectXRenderTargets;
using DxgiFormatMapping;
using ResourceManagement;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System.Runtime.CompilerServices;
using MapFlags = SharpDX.Direct3D11.MapFlags;

internal sealed class ReadbackRenderer : RenderTargetBuffer
{
    private Texture2D? gpuResultTexture;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ReadbackRenderer(DirectXCore core, RenderTargetDescription description, PresentationTracker presentationTracker, DirectXResourceTracker log) : base(core, presentationTracker, log)
    {
        TryReinit(description);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Dispose()
    {
        base.Dispose();
        gpuResultTexture?.Dispose();
    }

    /// <summary>
    /// The staging copy is recreated whenever the resolved texture is, so it always matches the
    /// render target description's size for CopyResource.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override Texture2D CreateResolvedTexture(int width, int height)
    {
        gpuResultTexture?.Dispose();

        gpuResultTexture = new Texture2D(device, new Texture2DDescription()
        {
            ArraySize = 1,
            BindFlags = BindFlags.None,
            CpuAccessFlags = CpuAccessFlags.Read,
            Format = Format.B8G8R8A8_UNorm,
            Width = GetRenderTargetDescription().Width,
            Height = GetRenderTargetDescription().Height,
            MipLevels = 1,
            OptionFlags = ResourceOptionFlags.None,
            SampleDescription = new SampleDescription(count: 1, quality: 0),
            Usage = ResourceUsage.Staging,
        });

        return CreateTexture(width, height, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void FinishRender()
    {
        base.FinishRender();
        // Runs after the base finish so the copy sees the completed resolved texture.
        context.CopyResource(GetResolvedTexture(), gpuResultTexture);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BinaryTextureData GetTextureData()
    {
        var data = context.MapSubresource(gpuResultTexture, subresource: 0, MapMode.Read, MapFlags.None, out var dataStream);
        using(dataStream)
        {
            var textureDesc = gpuResultTexture!.Description;
            // Reads the whole mapped stream, including row padding, so consumers need the row
            // pitch to find each row.
            var result = new BinaryTextureData(dataStream.ReadRange<byte>((int)dataStream.Length), textureDesc.Width, textureDesc.Height, data.RowPitch, FormatExtensions.ToBinaryTextureDataFormat(textureDesc.Format));
            // Unmapped after the bytes are copied into the managed result and before the stream is
            // disposed.
            context.UnmapSubresource(gpuResultTexture, 0);
            return result;
        }
    }
}
