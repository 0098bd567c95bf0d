/*
 * Renders the surface where the volume crosses an iso value. On each render it adds the iso value,
 * color and intersection type to the volume parameters. It also uploads a material built from the
 * render data's material and color, then selects iso shaders whose variant depends on whether that
 * color is opaque. Picking uses the matching picking shaders with the same opaque flag, and the
 * highlight and hit-test thresholds come straight from the render data.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Volumes.Rendering.Presenters;
using TelteRel.Volumes.Shaders;
using TelteRel.Core.RenderingCommon;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Volumes.DataReaders;
using TelteRel.Interface.DataReaders;

namespace IsoRayCastingRenderers;

internal class IsoRayCastingRenderer :
    TelteRel.Volumes.Rendering.Presenters.
        VolumeRayCastingRendererBase<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting>
{
    /// <summary>
    /// Kept in a field because the constant buffer setter takes it by ref; it is rebuilt on every
    /// ConfigureVolumeInner call from the current material and color.
    /// </summary>
    private MaterialParams materialParams;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IsoRayCastingRenderer(
        TelteRel.Volumes.PresentationData.VolumeIsoRayCasting renderData, int dataIndex,
        TelteRel.Core.DataManagement.PresenterCreationArg presenterCreationArg,
        TelteRel.Volumes.Rendering.Misc.VolumeGeometrySurrogateTracker geometrySurrogateTracker,
        TelteRel.Core.Presenters.Misc.ValueBaseSurrogateReaderTracker<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting, TelteRel.Volumes.Rendering.Surrogates.IntensityImage3DReaderSurrogate, TelteRel.Volumes.DataReaders.IDataWriter3D, TelteRel.Interface.DataReaders.IValueDataReader<TelteRel.Volumes.DataReaders.IDataWriter3D>> imageSurrogateReaderTracker
        ,
        TelteRel.Volumes.Rendering.Misc.VolumeRayCastingTextureContainer textureContainer)
        : base(renderData, dataIndex, presenterCreationArg, geometrySurrogateTracker, imageSurrogateReaderTracker, textureContainer)
    {
    }

    /// <inheritdoc />
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigureVolumeParams(ref VolumeParams volumeParams)
    {
        // Base setup runs first, and the iso fields are then written into the same struct, which
        // RenderVolume uploads after this returns.
        base.ConfigureVolumeParams(ref volumeParams);

        VolumeParams.
            SetupIsoRayCasting(
                ref volumeParams,
                RenderData.IsoValue,
                RenderData.Color,
                RenderData.IntersectionType);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigureVolumeInner(
		DrawCallInfo drawCallInfo)
    {
        // Built from the render data's material and color, so a color change also changes the
        // material constants.
        materialParams =
            new MaterialParams(RenderData.Material, RenderData.Color);

        CommonShaderAdapter.MaterialConstBuffer.Set(ref materialParams);

        // Opaque and translucent colors use different shader variants; render and picking stay
        // consistent because both take the flag from UsesOpaqueColor.
        VolumeShaderAdapter.
            SetIsoRayCastingShadersAndLayout(UsesOpaqueColor());
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void ConfigureVolumePickingInner(
        DrawCallInfo drawCallInfo)
    {
        VolumeShaderAdapter.SetIsoRayCastingPickingShadersAndLayout(
			UsesOpaqueColor());
    }

    /// <inheritdoc />
    protected override float HighlightThreshold
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            // Read on each access, so a changed threshold in the render data applies without
            // rebuilding the renderer.
            return RenderData.HighlightThreshold;
        }
    }

    /// <inheritdoc />
    protected override float HitTestThreshold
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return RenderData.HitTestThreshold;
        }
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected bool UsesOpaqueColor()
    {
        // This is the same test the iso tracker's IsOpaque uses.
        return RenderData.Color.IsOpaque;
    }
}
