using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Presenters.Raster;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;

namespace RasterDataRenderers
{
    internal partial class RasterDataRenderer : RasterDataRendererBase<RasterData>
    {
        private readonly BaseSurrogateTracker<RasterData, Image2DReaderSurrogate, Image2DReader> _readerSurrogateTracker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RasterDataRenderer(RasterData renderData, int dataIndex, PresenterCreationArg presenterCreationArg,
            RasterDataGeometrySurrogateTracker geometrySurrogateTracker,
            BaseSurrogateTracker<RasterData, Image2DReaderSurrogate, Image2DReader> bumpReaderSurrogateTracker,
            BaseSurrogateTracker<RasterData, Image2DReaderSurrogate, Image2DReader> readerSurrogateTracker)
            : base(renderData, dataIndex, presenterCreationArg,
                presenterCreationArg.ChartCore.ShaderAdaptersManager.GetTextAdapter(),
                geometrySurrogateTracker, bumpReaderSurrogateTracker)
        {
            _readerSurrogateTracker = readerSurrogateTracker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool TrySetupRasterData(
            out Image2DReader rasterReader,
            out ShaderResourceView shaderResourceView)
        {
            if (_readerSurrogateTracker.Surrogate == null)
            {
                rasterReader = null;
                shaderResourceView = null;
                return false;
            }
            else
            {
                rasterReader = RenderData.Reader;
                shaderResourceView = _readerSurrogateTracker.Surrogate.GetTextureSrv();
                return true;
            }
        }
    }
}
