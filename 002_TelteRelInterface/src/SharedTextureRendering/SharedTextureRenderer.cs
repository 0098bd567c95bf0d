/*
 * Renders into a shared BGRA texture and passes it to an image-source updater for display.
 * UpdateBackend must run before rendering to create the updater: it uses a software texture
 * updater on WARP devices or when the device cache has no lease for the device, and a hardware
 * backend otherwise. ReleaseBackend marks the updater for deferred disposal and drops it.
 */
namespace SharedTextureRendering;

using TelteRel.Core.DirectX;
using TelteRel.Core.WpfRendering;
using TelteRel.Interface.CameraView;
using D3D11SoftwareRendering;
using Direct3DDeviceCache;
using DirectXRenderTargets;
using Imaging;
using ResourceManagement;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System.Runtime.CompilerServices;
using BindFlags = SharpDX.Direct3D11.BindFlags;
using Device = SharpDX.Direct3D11.Device;
using DXGIDevice = SharpDX.DXGI.Device;
using Format = SharpDX.DXGI.Format;
using Resource = SharpDX.Direct3D11.Resource;
using ResourceUsage = SharpDX.Direct3D11.ResourceUsage;
using RenderTargetView = SharpDX.Direct3D11.RenderTargetView;
using Texture2D = SharpDX.Direct3D11.Texture2D;
using DataBox = SharpDX.DataBox;

internal sealed class SharedTextureRenderer : RenderTargetBuffer
{
    private readonly DirectXCore core;
    private readonly IImageSourceInitializer imageSourceInitializer;
    private ITextureConsumer? imageSourceUpdater;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SharedTextureRenderer(DirectXCore core, IImageSourceInitializer imageSourceInitializer, PresentationTracker presentationTracker, DirectXResourceTracker log) : base(core, presentationTracker, log)
    {
        this.core = core;
        this.imageSourceInitializer = imageSourceInitializer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override Texture2D CreateResolvedTexture(int width, int height)
    {
        // Created with the Shared option and as a shader resource, so the updater can use the same
        // texture.
        var result = new Texture2D(device, new Texture2DDescription()
        {
            ArraySize = 1,
            BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
            CpuAccessFlags = CpuAccessFlags.None,
            Format = Format.B8G8R8A8_UNorm,
            Width = GetRenderTargetDescription().Width,
            Height = GetRenderTargetDescription().Height,
            MipLevels = 1,
            OptionFlags = ResourceOptionFlags.Shared,
            SampleDescription = new SampleDescription(count: 1, quality: 0),
            Usage = ResourceUsage.Default
        });
        // Without an updater yet, UpdateBackend passes the existing texture on once one is
        // created.
        imageSourceUpdater?.SetTexture(result);
        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void FinishRender()
    {
        base.FinishRender();
        // Calls the updater without a null check, so an updater must exist from UpdateBackend.
        imageSourceUpdater.Reset();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Dispose()
    {
        base.Dispose();
        // Passes false here and true in ReleaseBackend.
        imageSourceUpdater?.SetDisposePending(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReleaseBackend()
    {
        imageSourceUpdater.SetDisposePending(true);
        imageSourceUpdater = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateBackend()
    {
        InitSoftwareImageSourceUpdater();
        if(GetResolvedTexture() is not null)
        {
            imageSourceUpdater.SetTexture(GetResolvedTexture());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitSoftwareImageSourceUpdater()
    {
        if(core.Description.IsWarp)
        {
            imageSourceUpdater = new TextureImageUpdater(device, imageSourceInitializer.SetupSoftwareSource());
            return;
        }

        // A null lease sends non-WARP devices to the same software path as WARP.
        var desc = DeviceCache.GetInstance().GetLease(core.Description.DeviceId);

        if(desc is null)
        {
            imageSourceUpdater = new TextureImageUpdater(device, imageSourceInitializer.SetupSoftwareSource());
            return;
        }

        imageSourceUpdater = new HardwareRenderBackend(imageSourceInitializer, desc);
    }
}
