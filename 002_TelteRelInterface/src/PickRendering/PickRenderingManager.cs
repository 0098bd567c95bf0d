/*
 * Builds a per-pixel pick map for hit-testing. TryStartRender (re)creates and binds a two-channel
 * float render target with a depth buffer, FinishRender copies that target into a CPU-readable
 * staging texture, and ReadPickMap maps the staging copy into a reusable float array. The returned
 * PickMap resolves a pixel's first channel through the data registration and pairs it with the
 * second channel. Calls are expected in the order TryStartRender, drawing, FinishRender,
 * ReadPickMap.
 */
namespace PickRendering;

using TelteRel.Core;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.Utilities;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System.Runtime.CompilerServices;
using Device = SharpDX.Direct3D11.Device;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using VectorInt = System.ValueTuple<int, int>;

internal sealed class PickRenderingManager : IPickRenderingManager
{
    private readonly SampleDescription resultSampleDescription = new SampleDescription(count: 1, quality: 0);
    private readonly Device device;
    private readonly DeviceContext context;

    private Texture2D? resultTexture;
    private RenderTargetView? resultTargetView;
    private DepthStencilView? depthStencilView;
    private Texture2D? gpuResultTexture;
    /// <summary>
    /// Reused across reads and only ever grown, so repeated reads at the same size allocate
    /// nothing.
    /// </summary>
    private float[] mappedValueCache = new float[0];
    /// <summary>
    /// Same object as converter, so each ReadPickMap returns one shared instance, and a map
    /// obtained earlier shows the newest data after a later read.
    /// </summary>
    private readonly IPickMap result;
    private readonly PickMap converter;
    /// <summary>
    /// Starts as (0,0), so a first request for a zero size returns false without allocating
    /// anything.
    /// </summary>
    private VectorInt resultSize;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PickRenderingManager(DirectXCore core, DataRegistration dataRanges)
    {
        device = core.Device;
        context = core.Context;
        converter = new PickMap(dataRanges);
        result = converter;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        // Unbinds the targets before releasing them, so the context holds no views of freed
        // resources.
        context.OutputMerger.SetTargets(depthStencilView: null, (RenderTargetView)null);
        CommonExtensions.DisposeAndNull(ref resultTargetView);
        CommonExtensions.DisposeAndNull(ref resultTexture);
        CommonExtensions.DisposeAndNull(ref depthStencilView);
        CommonExtensions.DisposeAndNull(ref gpuResultTexture);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryStartRender(VectorInt resultSize)
    {
        // A size change releases everything before reallocating, because every texture's size is
        // fixed when it is created.
        if (this.resultSize.Item2 != resultSize.Item2 || this.resultSize.Item1 != resultSize.Item1)
        {
            Dispose();
            this.resultSize = resultSize;
            if (this.resultSize.Item1 == 0 || this.resultSize.Item2 == 0)
            {
                return false;
            }
            InitResources();
        }
        else if (this.resultSize.Item1 == 0 || this.resultSize.Item2 == 0)
        {
            // Same zero size as before means no resources exist, so nothing can be bound.
            return false;
        }

        context.OutputMerger.SetTargets(depthStencilView, resultTargetView);
        // Depth is cleared to 1, the far end of the default range, so any drawn geometry passes
        // the depth test.
        context.ClearDepthStencilView(depthStencilView, DepthStencilClearFlags.Depth, depth: 1, 0);
        context.ClearRenderTargetView(resultTargetView, Color.Transparent);
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FinishRender()
    {
        // Copies the GPU-only render target into the staging texture, which is the only one with
        // CPU read access.
        context.CopyResource(resultTexture, gpuResultTexture);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitResources()
    {
        var width = resultSize.Item1;
        var height = resultSize.Item2;

        resultTexture = new Texture2D(device, new Texture2DDescription()
        {
            ArraySize = 1,
            BindFlags = BindFlags.RenderTarget,
            CpuAccessFlags = CpuAccessFlags.None,
            Format = Format.R32G32_Float,
            Width = width,
            Height = height,
            MipLevels = 1,
            OptionFlags = ResourceOptionFlags.None,
            SampleDescription = resultSampleDescription,
            Usage = ResourceUsage.Default
        });
        resultTargetView = new RenderTargetView(device, resultTexture);
        using(var depthTexture = new Texture2D(device, new Texture2DDescription()
        {
            ArraySize = 1,
            BindFlags = BindFlags.DepthStencil | BindFlags.ShaderResource,
            CpuAccessFlags = CpuAccessFlags.None,
            Format = Format.R32_Typeless,
            Width = width,
            Height = height,
            MipLevels = 1,
            OptionFlags = ResourceOptionFlags.None,
            SampleDescription = resultSampleDescription,
            Usage = ResourceUsage.Default
        }))
        {
            // D32_Float views the typeless R32 texture as a depth buffer. The view keeps its own
            // reference to the texture, so disposing the local handle at the end of the using
            // block leaves the view usable.
            depthStencilView = new DepthStencilView(device, depthTexture, new DepthStencilViewDescription()
            {
                Dimension = DepthStencilViewDimension.Texture2D,
                Format = Format.D32_Float,
                Texture2D = new DepthStencilViewDescription.Texture2DResource()
                {
                    MipSlice = 0
                }
            });
        }
        gpuResultTexture = new Texture2D(device, new Texture2DDescription()
        {
            ArraySize = 1,
            BindFlags = BindFlags.None,
            CpuAccessFlags = CpuAccessFlags.Read,
            Format = Format.R32G32_Float,
            Width = width,
            Height = height,
            MipLevels = 1,
            OptionFlags = ResourceOptionFlags.None,
            SampleDescription = new SampleDescription(count: 1, quality: 0),
            Usage = ResourceUsage.Staging,
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IPickMap ReadPickMap()
    {
        PickBuffer textureData;
        if (gpuResultTexture == null)
        {
            // Without resources, an empty buffer is used and Configure still applies the current
            // size.
            textureData = new PickBuffer(new float[0], 0);
        }
        else
        {
            var box = context.MapSubresource(gpuResultTexture, subresource: 0, MapMode.Read, MapFlags.None, out var data);
            using(data)
            {
                // Byte length divided by 4 gives the float count, padding at row ends included.
                var length = (int)data.Length / 4;
                if (mappedValueCache.Length < length)
                {
                    mappedValueCache = new float[length];
                }
                data.ReadRange(mappedValueCache, 0, length);
                // Unmapped only after the copy into the managed array, because the mapped memory
                // is invalid after unmapping.
                context.UnmapSubresource(gpuResultTexture, 0);
            }
            // RowPitch is in bytes, so dividing by 4 gives floats per row. For example, 256 bytes
            // gives 64 floats.
            textureData = new PickBuffer(mappedValueCache, box.RowPitch / 4);
        }

        converter.Configure(textureData, resultSize.Item1, resultSize.Item2);
        return result;
    }

    private sealed class PickMap : IPickMap
    {
        private readonly DataRegistration ranges;
        private PickBuffer textureData;

        public int Width { get; private set; }
        public int Height { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PickMap(DataRegistration dataRegistrations)
        {
            ranges = dataRegistrations;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Configure(in PickBuffer textureData, int width, int height)
        {
            this.textureData = textureData;
            Width = width;
            Height = height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PickData? TryGetPickData(Vector2Int point, out bool isInvalidPosition)
        {
            // Rejects points outside the configured size before any array access. A zero-size map
            // therefore rejects every point.
            isInvalidPosition = point.X < 0 || point.Y < 0 || point.X >= Width || point.Y >= Height;
            if(isInvalidPosition)
            {
                return null;
            }

            var (underPosId, depth) = textureData.ReadPixel(point);
            // Registration has no entry for this value, for example where nothing was drawn, so
            // the pixel yields no pick data.
            var renderData = ranges.GetData(underPosId);
            if(renderData is null)
            {
                return null;
            }

            return new PickData(renderData, depth);
        }
    }

    private readonly struct PickBuffer
    {
        private readonly float[] data;
        private readonly int rowPitch;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PickBuffer(float[] data, int rowPitch)
        {
            this.data = data;
            this.rowPitch = rowPitch;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public (float underPosId, float z) ReadPixel(Vector2Int pos)
        {
            // Each pixel is two floats (id, depth). With 64 floats per row, pixel (3,2) gives i =
            // 2*64 + 2*3 = 134, so indices 134 and 135 are read.
            var i = pos.Y * rowPitch + 2 * pos.X;
            return (data[i], data[i + 1]);
        }
    }
}
