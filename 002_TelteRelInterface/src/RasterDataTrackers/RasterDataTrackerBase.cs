using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Presenters.Raster;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.PresentationData;
using RasterDataRenderers;
using RasterRegistration;

namespace RasterDataTrackers
{
    internal partial class RasterDataTracker : RasterDataTrackerBase<RasterData>
    {
        private readonly BaseSurrogateTracker<RasterData, Image2DReaderSurrogate, Image2DReader> _readerSurrogateTracker;

        static RasterDataTracker()
        {
            if (!TelteRel.Core.LicenseStorage.LicenseStorage.Check(TelteRel.Core.LicenseStorage.Types.Basic))
            {
                throw new System.ComponentModel.LicenseException(typeof(RasterDataTracker));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RasterDataTracker(RasterData renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
            : base(renderData, presenterCreationArg, parentInfo, RasterDataRegistrationHelper.RegistrationPropNamesForRedraw)
        {
            _readerSurrogateTracker = new BaseSurrogateTracker<RasterData, Image2DReaderSurrogate, Image2DReader>(
                renderData,
                presenterCreationArg.ChartCore,
                presenterCreationArg.PresentationTracker,
                x => x.Reader);
            _readerSurrogateTracker.Activate();

            DataRenderer = new RasterDataRenderer(renderData, DataIndex, presenterCreationArg,
                GeometrySurrogateTracker, BumpReaderSurrogateTracker, _readerSurrogateTracker);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();

            _readerSurrogateTracker.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsOpaque()
        {
            return RenderData.Reader == null || !RenderData.Reader.IsTransparent && RenderData.Opacity == 1f;
        }
    }
}

namespace TelteRel.Core.Presenters.Raster
{
    public abstract class RasterDataTrackerBase<T> : BaseRenderDataTracker<T> where T : RasterDataBase
    {
        private readonly BaseRedrawTracker _baseRedrawTracker;

        protected readonly RasterDataGeometrySurrogateTracker GeometrySurrogateTracker;
        protected readonly BaseSurrogateTracker<T, Image2DReaderSurrogate, Image2DReader> BumpReaderSurrogateTracker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected RasterDataTrackerBase(
            T renderData,
            PresenterCreationArg presenterCreationArg,
            ParentInfo parentInfo,
            HashSet<string> propsForRedraw)
            : base(renderData, presenterCreationArg)
        {
            GeometrySurrogateTracker = new RasterDataGeometrySurrogateTracker(
                renderData,
                presenterCreationArg,
                parentInfo);
            GeometrySurrogateTracker.Activate();

            var renderData1 = renderData;
            var chartCore = presenterCreationArg.ChartCore;
            var presentationTracker = presenterCreationArg.PresentationTracker;

            BumpReaderSurrogateTracker =
                new BaseSurrogateTracker<T, Image2DReaderSurrogate, Image2DReader>(
                    renderData1,
                    chartCore,
                    presentationTracker,
                    x => x.BumpReader);
            BumpReaderSurrogateTracker.Activate();

            _baseRedrawTracker = new BaseRedrawTracker(renderData, propsForRedraw, presenterCreationArg.PresentationTracker);
            BoundsTracker = GeometrySurrogateTracker.BoundsTracker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();

            _baseRedrawTracker.Dispose();
            BumpReaderSurrogateTracker.Dispose();
            GeometrySurrogateTracker.Dispose();
        }
    }
}
