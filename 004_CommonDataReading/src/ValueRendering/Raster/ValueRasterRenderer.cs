/*
 * Renders value data as a raster and prepares the shader state it needs before each draw. The
 * constructor passes the raster shader adapter, geometry tracker and bump reader tracker to the
 * base class. It keeps the value data tracker and the color map tracker for TrySetupRasterData.
 * That method supplies the base class with the reader and texture view of the data surrogate. It
 * also pushes denormalization info and color-map bounds to the shaders. It fails with both outputs
 * null while the data tracker has no surrogate.
 */
namespace ValueRendering.Raster
{
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.Presenters.Misc;
    using TelteRel.Core.Presenters.Raster;
    using TelteRel.Core.Shaders.CommonShaderAdapters;
    using TelteRel.Interface.Data;
    using TelteRel.Interface.DataReaders;
    using TelteRel.ValueData.PresentationData;
    using System.Runtime.CompilerServices;
    using SharpDX.Direct3D11;
    using ValueDenormalization;
    using RasterShaderAdapters;

    internal class ValueRasterRenderer : RasterDataRendererBase<ValueRasterData>
    {
        /// <summary>
        /// Source of the surrogate whose texture view is bound. While its Surrogate is null, setup
        /// returns false and nothing is drawn.
        /// </summary>
        private readonly ValueBaseSurrogateReaderTracker<ValueRasterData, Image2DReaderSurrogate, IDataWriter2D, IValueDataReader<IDataWriter2D>> dataTracker;
        private readonly ColorMapContainerSurrogateTracker colorMapTracker;
        private readonly CommonShaderAdapter commonShaderAdapter;
        private readonly ColorMapShaderAdapter colorMapShaderAdapter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValueRasterRenderer(ValueRasterData renderData, int dataIndex, PresenterCreationArg presenterCreationArg,
            RasterDataGeometrySurrogateTracker geometrySurrogateTracker,
            BaseSurrogateTracker<ValueRasterData, Image2DReaderSurrogate, Image2DReader> bumpReaderSurrogateTracker,
            ValueBaseSurrogateReaderTracker<ValueRasterData, Image2DReaderSurrogate, IDataWriter2D, IValueDataReader<IDataWriter2D>> dataTracker,
            ColorMapContainerSurrogateTracker colorMapTracker)
            : base(renderData, dataIndex, presenterCreationArg,
                presenterCreationArg.ChartCore.ShaderAdaptersManager.GetShaderAdapter<RasterShaderAdapter>(),
                geometrySurrogateTracker, bumpReaderSurrogateTracker)
        {
            // Both trackers are injected rather than created here, so this renderer does not
            // dispose them.
            this.dataTracker = dataTracker;
            this.colorMapTracker = colorMapTracker;
            commonShaderAdapter = ShaderAdaptersManager.CommonShaderAdapter;
            colorMapShaderAdapter = ShaderAdaptersManager.ColorMapShaderAdapter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool TrySetupRasterData(out Image2DReader reader, out ShaderResourceView textureView)
        {
            // The reader is assigned before the surrogate check. The failure path resets it, so a
            // false result always comes with both outputs null.
            reader = RenderData.Reader;

            if (dataTracker.Surrogate == null)
            {
                reader = null;
                textureView = null;
                return false;
            }

            // The texture view comes from the surrogate, but the format and range below come from
            // the reader on RenderData.
            textureView = dataTracker.Surrogate.GetTextureSrv();

            // Denormalization info and color-map bounds are both built from the same reader format
            // and DenormalizationRange. This keeps the shader's value decoding and the color-map
            // range in agreement.
            var denormalizationFormat = reader.Description.Format;
            var denormalizationInfo = DenormalizationHelper.CreateDenormalizationInfo(denormalizationFormat, RenderData.Reader.DenormalizationRange);
            commonShaderAdapter.SetupValueDenormalizationInfo(ref denormalizationInfo);

            var boundsFormat = reader.Description.Format;
            var bounds = DenormalizationHelper.CreateOneAxisBounds(boundsFormat, RenderData.Reader.DenormalizationRange);
            var tracker = colorMapTracker;
            // The bounds are wrapped as a non-null OneAxisBounds? so explicit bounds reach the
            // color map. The series renderer instead passes null here.
            var colorMapBounds = (OneAxisBounds?)bounds;
            tracker.SetupRenderSettings(ref colorMapBounds);

            return true;
        }
    }
}
