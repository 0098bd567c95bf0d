/*
 * Renders a volume with shading through the ray-casting renderer base. Before each render it sends
 * the reader's value denormalization to the shaders and gives the color map tracker the format's
 * one-axis bounds. Per volume it adds a material constant buffer on top of the base setup, and its
 * ConfigureRayCasting override selects the shaded shader set. The color map tracker is supplied,
 * activated and disposed by the presenter.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Volumes.Rendering.Presenters;
using TelteRel.Core.RenderingCommon;
using System;
using System.ComponentModel;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Volumes.DataReaders;
using TelteRel.Interface.DataReaders;

namespace ShadedRayCastingRenderers;

internal class ShadedRayCastingRenderer :
    RayCastingRenderers.RayCastingRendererBase<VolumeShadedRayCasting>
{
    /// <summary>
    /// Only referenced here; the presenter creates, activates and disposes it.
    /// </summary>
    private readonly ColorMapContainerSurrogateTracker colorMapTracker;

    private readonly ColorMapShaderAdapter colorMapShaderAdapter;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ShadedRayCastingRenderer(VolumeShadedRayCasting renderData,
        int dataIndex,
        PresenterCreationArg presenterCreationArg,
        ColorMapContainerSurrogateTracker colorMapSurrogateTracker,
        VolumeGeometrySurrogateTracker geometrySurrogateTracker,
        ValueBaseSurrogateReaderTracker<VolumeShadedRayCasting,
            IntensityImage3DReaderSurrogate,
            IDataWriter3D,
            IValueDataReader<IDataWriter3D>> imageSurrogateReaderTracker,
        VolumeRayCastingTextureContainer textureContainer,
        PresentationSettings.PresentationOptions presentationOptions)
        : base(renderData, dataIndex, presenterCreationArg, geometrySurrogateTracker, imageSurrogateReaderTracker,
            textureContainer, presentationOptions)
    {
        colorMapTracker      = colorMapSurrogateTracker;
        colorMapShaderAdapter      = ShaderAdaptersManager.ColorMapShaderAdapter;
    }

    /// <inheritdoc />
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigurePreRender()
    {
        // Format and range are read from the current reader each time, so a new reader takes
        // effect on the next render.
        var format = RenderData.Reader.Description.Format;
        var denormalizationRange = RenderData.Reader.DenormalizationRange;
        var denormalizationInfo  = Intensity3DFormatMapper.GetValueDenormalization(
			format, in denormalizationRange);

        CommonShaderAdapter.
            SetupValueDenormalizationInfo(ref denormalizationInfo);

        // The bounds use the same format and range as the denormalization above.
        var bounds =
            Intensity3DFormatMapper.GetOneAxisBounds(
			 format, in denormalizationRange);

        var tracker = colorMapTracker;

        // Wrapped because SetupRenderSettings takes a nullable by ref; the nullable always has a
        // value here.
        var nullableBounds     =
            new global::System.Nullable
            <
                TelteRel.Interface.Data.OneAxisBounds
            > (bounds);

        tracker.
            SetupRenderSettings(ref nullableBounds);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigureVolumeInner(DrawCallInfo drawCallInfo)
    {
        // The base volume setup runs before the material constants are set.
        base.ConfigureVolumeInner(drawCallInfo);

        // The second argument is fixed at 1.0f, where the iso renderer passes the render data's
        // color instead.
        var materialParams =
            new MaterialParams(RenderData.Material, 1.0f);

        CommonShaderAdapter.MaterialConstBuffer.Set(ref materialParams);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigureRayCasting()
    {
        // Unlike the iso renderer, the shader choice here does not depend on an opacity flag.
        VolumeShaderAdapter.SetShadedRayCastingShadersAndLayout();
    }
}
