/*
 * Builds and owns the trackers a value series needs and hands them to a SeriesDataRenderer. The
 * position tracker reads the series' Reader, and its bounds tracker becomes this presenter's
 * BoundsTracker. Both the position and color-map trackers are activated before the renderer
 * receives them. A redraw tracker watches the base redraw property names. Dispose releases the
 * base first, then the color-map, position and redraw trackers.
 */
namespace ValueRendering.Series
{
    using TelteRel.Core;
    using TelteRel.Core.BaseTypes.BaseDataTypes;
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.LicenseStorage;
    using TelteRel.Core.Presenters;
    using TelteRel.Core.Presenters.Misc;
    using TelteRel.Interface.DataReaders;
    using TelteRel.ValueData.DataReaders;
    using TelteRel.ValueData.PresentationData;
    using PositionSurrogates;
    using ValueRendering.SeriesDrawing;
    using System.Runtime.CompilerServices;

    internal class ValueSeriesPresenter : BaseRenderDataTracker<ValueSeries>
    {
        private readonly PositionBaseSurrogateReaderTracker<ValueSeries, PositionValueMaskSurrogate, IPositionValueMaskDataWriter, IDataReader<IPositionValueMaskDataWriter>> positionTracker;
        private readonly ColorMapContainerSurrogateTracker colorMapTracker;
        private readonly BaseRedrawTracker redrawTracker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ValueSeriesPresenter()
        {
            // A static constructor runs once, before first use of the type. If this check fails,
            // the exception makes every later use of the type fail with a
            // TypeInitializationException.
            if (!LicenseStorage.Check(Types.Gallaren))
                throw new System.ComponentModel.LicenseException(typeof(ValueSeriesPresenter), "License exception");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValueSeriesPresenter(ValueSeries series, PresenterCreationArg creationArg, ParentInfo parentInfo) : base(series, creationArg)
        {
            positionTracker = new PositionBaseSurrogateReaderTracker<ValueSeries, PositionValueMaskSurrogate, IPositionValueMaskDataWriter, IDataReader<IPositionValueMaskDataWriter>>(series, creationArg, 
                value => value.Reader,
                parentInfo);
            
            // Activation happens before the tracker is shared with the renderer, so the renderer
            // gets a tracker that is already running.
            positionTracker.Activate();

            colorMapTracker = new ColorMapContainerSurrogateTracker(series, creationArg);
            colorMapTracker.Activate();

            redrawTracker = new BaseRedrawTracker(series, BaseRedrawRegistration.BaseRedrawRegistrar.BaseRedrawPropertyNames, creationArg.PresentationTracker);
            // The chart bounds of the series come from the position data alone.
            BoundsTracker = positionTracker.BoundsTracker;

            // The renderer shares the same tracker instances as this presenter. It must not
            // outlive this presenter's Dispose.
            DataRenderer = new SeriesDataRenderer(series, DataIndex, creationArg, colorMapTracker, positionTracker);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();

            colorMapTracker.Dispose();
            positionTracker.Dispose();
            redrawTracker.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsOpaque()
        {
            // Always reported opaque, whatever the series properties are.
            return true;
        }
    }
}
