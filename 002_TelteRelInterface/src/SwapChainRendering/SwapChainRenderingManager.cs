/*
 * Presents frames to a window through a DXGI swap chain. The constructor gets the DXGI factory
 * from the Direct3D device's adapter. OnTargetChanged rebuilds the single-buffer swap chain and
 * its back-buffer view at the current start size, and FinishRender presents after the base
 * finishing work. RenderScene does nothing.
 */
namespace SwapChainRendering;

using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Interface.CameraView;
using ChartRendering;
using ResourceManagement;
using SharpDX.DXGI;
using System.Runtime.CompilerServices;
using Device = SharpDX.Direct3D11.Device;
using DXGIDevice = SharpDX.DXGI.Device;
using Resource = SharpDX.Direct3D11.Resource;
using ResourceUsage = SharpDX.Direct3D11.ResourceUsage;
using RenderTargetView = SharpDX.Direct3D11.RenderTargetView;
using Texture2D = SharpDX.Direct3D11.Texture2D;
using Format = SharpDX.DXGI.Format;
using BindFlags = SharpDX.Direct3D11.BindFlags;
using SharpDX.Direct3D11;

internal sealed class SwapChainRenderingManager : ChartRendererBase
{
    /// <summary>
    /// Returns the view of the swap chain's back buffer, which is null until OnTargetChanged has
    /// run.
    /// </summary>
    protected override RenderTargetView GetRenderTargetView() => resultTargetView!;

    private readonly Factory dxgiFactory;
    private readonly nint windowHandle;
    private SwapChain? swapChain;
    private RenderTargetView? resultTargetView;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SwapChainRenderingManager(nint windowHandle, DirectXCore core, RenderTargetDescription description, PresentationTracker presentationTracker, DirectXResourceTracker log) : base(core, presentationTracker, log)
    {
        this.windowHandle = windowHandle;
        // Walks device to adapter to factory. The device and adapter wrappers are released, and
        // only the factory is kept for building swap chains.
        using(var dxgiDevice = device.QueryInterface<DXGIDevice>())
        using(var dxgiAdapter = dxgiDevice.GetParent<Adapter>())
        {
            dxgiFactory = dxgiAdapter.GetParent<Factory>();
        }
        // Runs after windowHandle and dxgiFactory are set, so both exist before anything that
        // reinitialisation triggers.
        TryReinit(description);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Dispose()
    {
        base.Dispose();
        dxgiFactory.Dispose();
        resultTargetView?.Dispose();
        swapChain?.Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnTargetChanged(RenderTargetDescription description)
    {
        // The old swap chain and view are released before new ones are made at the new size.
        swapChain?.Dispose();
        resultTargetView?.Dispose();

        var (width, height) = StartSize;

        swapChain = new SwapChain(dxgiFactory, device, new SwapChainDescription()
        {
            BufferCount = 1,
            ModeDescription = new ModeDescription(width, height, new Rational(0, 1), Format.B8G8R8A8_UNorm),
            IsWindowed = true,
            OutputHandle = windowHandle,
            SampleDescription = GetSampleDescription(),
            SwapEffect = SwapEffect.Discard,
            Usage = Usage.RenderTargetOutput
        });

        using(var backBuffer = swapChain.GetBackBuffer<Texture2D>(0))
        {
            // The view keeps its own reference to the back buffer, so the texture handle is
            // released immediately.
            resultTargetView = new RenderTargetView(device, backBuffer);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void FinishRender()
    {
        base.FinishRender();
        // Sync interval 0 presents immediately without waiting for vertical blank.
        swapChain!.Present(syncInterval: 0, PresentFlags.None);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void RenderScene() { }
}
