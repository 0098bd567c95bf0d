/*
 * Draws the mesh that bounds a volume and leaves the shading to subclasses. Opaque and translucent
 * passes both go through RenderVolume, which skips drawing until the geometry tracker is valid. It
 * then binds mesh positions, 32-bit indices and texture coordinates, and fills the volume
 * parameters with the data size, interpolation and value denormalization. Next it binds the volume
 * texture, lets the subclass extend and then upload the parameters, and hands off to the subclass
 * draw. The pickmap pass binds the same mesh but draws it with the pick-index buffer and
 * direct-color shaders.
 */
using System.Linq.Expressions;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.RenderingCommon;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Volumes.Shaders;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Volumes.DataReaders;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.Geometry;

namespace TelteRel.Volumes.Rendering.Presenters;

public abstract class VolumeRenderDataRendererBase<T> :
    BaseDataRenderer<T>
    where T : VolumeRenderData
{
    protected readonly ValueBaseSurrogateReaderTracker<T, IntensityImage3DReaderSurrogate, 
        IDataWriter3D, IValueDataReader<IDataWriter3D>> 
        ImageSurrogateReaderTracker;

    protected readonly VolumeGeometrySurrogateTracker GeometrySurrogateTracker;

    protected readonly CommonShaderAdapter CommonShaderAdapter;
   
    protected readonly VolumeShaderAdapter VolumeShaderAdapter;

    private readonly TriangleDataShaderAdapter triangleDataShaderAdapter;

    /// <summary>
    /// Reused across renders and filled again each time; it is kept as a field because the setup
    /// calls take it by ref.
    /// </summary>
    private VolumeParams currentVolumeParams;

    /// <summary>
    /// Recomputed on every render from the reader, and stored so it can be passed by ref.
    /// </summary>
    private ValueDenormalizationInfo currentDenormalizationInfo;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected VolumeRenderDataRendererBase(T renderData, int dataIndex,
        PresenterCreationArg presenterCreationArg,
        VolumeGeometrySurrogateTracker geometrySurrogateTracker,
        ValueBaseSurrogateReaderTracker<T, IntensityImage3DReaderSurrogate, 
            IDataWriter3D, IValueDataReader<IDataWriter3D>> imageSurrogateReaderTracker)
        : base(renderData,
            dataIndex, presenterCreationArg)
    {
        CommonShaderAdapter = ShaderAdaptersManager.CommonShaderAdapter;
        triangleDataShaderAdapter = ShaderAdaptersManager.TriangleDataShaderAdapter;
        VolumeShaderAdapter = ShaderAdaptersManager.GetShaderAdapter<VolumeShaderAdapter>();
        
        GeometrySurrogateTracker = geometrySurrogateTracker;
        ImageSurrogateReaderTracker = imageSurrogateReaderTracker;
    }

    /// <inheritdoc />
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void RenderPickmap(DrawCallInfo drawCallInfo)
    {
        // ConfigureDrawCallInfo binds slot 0 and the index buffer; slot 1 gets the texture
        // coordinates here.
        var geometryDataContainer = ConfigureDrawCallInfo(drawCallInfo);

        InputAssembler.
            SetVertexBuffers(1, geometryDataContainer.GetTextureCoordinatesVbb());

        // The default picking content rebinds slot 1 to the pick-index buffer, so the coordinates
        // bound above remain only for overrides that keep them.
        RenderVolumePickingContentInner(geometryDataContainer.IndexCount,
            drawCallInfo);
    }

    /// <inheritdoc />
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void RenderOpaque(DrawCallInfo drawCallInfo)
    {
        // Opaque and translucent passes share one path; subclasses differ only through the hooks
        // that RenderVolume calls.
        RenderVolume(drawCallInfo);
    }

    /// <inheritdoc />
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void RenderTranslucent(DrawCallInfo drawCallInfo)
    {
        RenderVolume(drawCallInfo);
    }

    /// <summary>
    /// Binds the mesh as an indexed triangle list, with positions in slot 0 and the index buffer
    /// read as 32-bit unsigned integers from offset 0. It returns the container so callers can bind
    /// slot 1 and read the index count.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private VolumeMeshDataContainer ConfigureDrawCallInfo(DrawCallInfo drawCallInfo)
    {
        var geometryDataContainer = GetGeometryDataContainer(drawCallInfo);

        InputAssembler.SetVertexBuffers(0, geometryDataContainer.GetPositionsVbb());
        InputAssembler.SetIndexBuffer(geometryDataContainer.GetIndexBuffer(),
            SharpDX.DXGI.Format.R32_UInt, 0);
        InputAssembler.PrimitiveTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;

        return geometryDataContainer;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RenderVolume(DrawCallInfo drawCallInfo)
    {
        // While the geometry tracker reports that the mesh is not valid for rendering, nothing is
        // drawn and no hook is called.
        if (!GeometrySurrogateTracker.IsValidForRendering)
        {
            return;
        }
        
        // The subclass pre-render hook runs before any buffer is bound and before the common setup
        // below.
        ConfigurePreRender();
        
        var geometryDataContainer = ConfigureDrawCallInfo(drawCallInfo);

        InputAssembler.SetVertexBuffers(1,
            geometryDataContainer.GetTextureCoordinatesVbb());

        var reader = ((VolumeRenderData)this.RenderData).Reader;

        // For a 256×256×128 volume, the common setup gets the tuple (256, 256, 128) together with
        // the render data's interpolation type.
        VolumeParams.SetupCommon(ref this.currentVolumeParams,
            (reader.Description.Width, reader.Description.Height, reader.Description.Depth),
            ((VolumeRenderData)this.RenderData).InterpolationType);

        var denormalizationRange = reader.DenormalizationRange;

        // Depends on the reader's storage format and its denormalization range, so it is
        // recomputed on each render.
        this.currentDenormalizationInfo = Intensity3DFormatMapper.
            GetValueDenormalization(
					reader.Description.Format,
					in denormalizationRange
				);

        this.CommonShaderAdapter.SetupValueDenormalizationInfo(ref this.currentDenormalizationInfo);
        
        // Binds the image surrogate's texture view as the volume data for the shaders.
        this.VolumeShaderAdapter.SetVolumeDataTextureSrv(
	        this.ImageSurrogateReaderTracker.Surrogate.GetTextureSrv()
			);
        
        // Subclass additions come after the common fields and the denormalization are set and
        // before the upload, so they are part of what the shaders receive.
        ConfigureVolumeParams(ref this.currentVolumeParams);
		
        this.VolumeShaderAdapter.SetVolumeParams(ref this.currentVolumeParams);

        // The draw itself is left to the subclass, which is given the mesh index count.
        RenderVolumeContentInner(geometryDataContainer.IndexCount, drawCallInfo);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual void RenderVolumePickingContentInner(int indexCount,
        DrawCallInfo drawCallInfo)
    {
        // Binds the mesh again, replaces slot 1 with PickIndexVbb, and draws the container's full
        // index count starting at index 0.
        var geometryDataContainer = ConfigureDrawCallInfo(drawCallInfo);

        InputAssembler.SetVertexBuffers(1, this.PickIndexVbb);
        triangleDataShaderAdapter.SetLayout3DAndShadersDirectColor();
        Context.DrawIndexed(geometryDataContainer.IndexCount, 0, 0);
    }

    protected abstract void RenderVolumeContentInner(int indexCount,
        DrawCallInfo drawCallInfo);

    /// <summary>
    /// Empty by default; overrides run at the start of every render that passes the geometry check.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual void ConfigurePreRender()
    {
        
    }

    protected abstract void ConfigureVolumeParams(ref VolumeParams volumeParams);

    /// <summary>
    /// By default the mesh comes from the geometry surrogate whatever the draw call is; overrides
    /// can choose a container per draw call.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual VolumeMeshDataContainer GetGeometryDataContainer(
        DrawCallInfo drawCallInfo)
        => 
            GeometrySurrogateTracker.Surrogate.GetMeshDataContainer();
}
