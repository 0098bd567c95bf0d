/*
 * Renders a volume as an intensity projection by ray casting. For each draw it picks the max, min
 * or average shader set from the render data's ProjectionType. Before rendering it sends the
 * reader's value denormalization to the shaders and gives the color map tracker the value bounds
 * of the reader's format. The color map tracker comes from the caller and is only held here, while
 * the geometry tracker, image reader tracker and texture container go to the base class. Picking
 * adds no setup of its own, and both thresholds are fixed at zero.
 */
namespace IpRayCastingPresenters;

internal class IpRayCastingRenderer :
    TelteRel.Volumes.Rendering.Presenters.
        VolumeRayCastingRendererBase<TelteRel.Volumes.PresentationData.VolumeIPRayCasting>
{
    /// <summary>
    /// Supplied through the constructor; this class never creates or disposes it.
    /// </summary>
    private readonly TelteRel.Core.Presenters.Misc.ColorMapContainerSurrogateTracker
        colorMapTracker;

    private readonly TelteRel.Core.Shaders.CommonShaderAdapters.ColorMapShaderAdapter
        colorMapShaderAdapter;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IpRayCastingRenderer(
        TelteRel.Volumes.PresentationData.VolumeIPRayCasting renderData, int dataIndex,
        TelteRel.Core.DataManagement.PresenterCreationArg presenterCreationArg,
        TelteRel.Core.Presenters.Misc.ColorMapContainerSurrogateTracker colorMapSurrogateTracker,
        TelteRel.Volumes.Rendering.Misc.VolumeGeometrySurrogateTracker geometrySurrogateTracker,
        TelteRel.Core.Presenters.Misc.ValueBaseSurrogateReaderTracker<
            TelteRel.Volumes.PresentationData.VolumeIPRayCasting,
            TelteRel.Volumes.Rendering.Surrogates.IntensityImage3DReaderSurrogate,
            TelteRel.Volumes.DataReaders.IDataWriter3D,
            TelteRel.Interface.DataReaders.IValueDataReader<
                TelteRel.Volumes.DataReaders.IDataWriter3D>> imageSurrogateReaderTracker,
        TelteRel.Volumes.Rendering.Misc.VolumeRayCastingTextureContainer textureContainer)
        : base(renderData, dataIndex, presenterCreationArg, geometrySurrogateTracker,
            imageSurrogateReaderTracker, textureContainer)
    {
        colorMapTracker = colorMapSurrogateTracker;
        colorMapShaderAdapter = ShaderAdaptersManager.ColorMapShaderAdapter;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigurePreRender()
    {
        // Format and range are read from the current reader on each pre-render call, so a changed
        // reader takes effect on the next render.
        var format = RenderData.Reader.Description.Format;
        var denormalizationRange = RenderData.Reader.DenormalizationRange;
        var denormalizationInfo = Intensity3DFormatMapper.GetValueDenormalization(
			format, in denormalizationRange);

        // The info is derived from the format and the reader's denormalization range, then passed
        // by ref to the common shader adapter.
        CommonShaderAdapter.
            SetupValueDenormalizationInfo(ref denormalizationInfo);

        // The same two inputs give the one-axis bounds used for the color map settings below.
        var bounds =
            Intensity3DFormatMapper.GetOneAxisBounds(
			 format, in denormalizationRange);

        var tracker = colorMapTracker;

        // SetupRenderSettings takes a nullable by ref, so the bounds are wrapped; here the
        // nullable always has a value.
        var nullableBounds =
            new global::System.Nullable
            <
                TelteRel.Interface.Data.OneAxisBounds
            >(bounds);

        tracker.
            SetupRenderSettings(ref nullableBounds);
    }


    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigureVolumeInner(
        TelteRel.Core.RenderingCommon.DrawCallInfo drawCallInfo)
    {
        // Only these three projection types select shaders; any other value matches no case, and
        // this method then sets no shaders.
        switch (RenderData.ProjectionType)
        {
            case TelteRel.Volumes.PresentationData.VolumeIPType.Max:
                VolumeShaderAdapter.
                    SetMaxIPRayCastingShadersAndLayout();
                break;
            case TelteRel.Volumes.PresentationData.VolumeIPType.Min:
                VolumeShaderAdapter.
                    SetMinIPRayCastingShadersAndLayout();
                break;
            case TelteRel.Volumes.PresentationData.VolumeIPType.Average:
                VolumeShaderAdapter.
                    SetAverageIPRayCastingShadersAndLayout();
                break;
        }
    }

    /// <summary>
    /// Intensity projection needs nothing extra for picking, so the override is empty.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigureVolumePickingInner(
            TelteRel.Core.RenderingCommon.DrawCallInfo _
        )
    {
    }

    /// <summary>
    /// Both thresholds are a constant zero here, whereas the iso renderer reads them from its
    /// render data.
    /// </summary>
    protected override float HighlightThreshold
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return 0.0f;
        }
    }

    protected override float HitTestThreshold
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return 0.0f;
        }
    }
}
