/*
 * Builds and owns the trackers a value surface needs and hands them to the surface data renderer.
 * The position tracker reads the surface's Reader into a ValueSurfaceSurrogate and supplies the
 * BoundsTracker. The position and color-map trackers are activated before the renderer receives
 * them. A redraw tracker watches the extra redraw property names. The surface counts as opaque
 * only at full opacity.
 */
namespace ValueRendering.Surface
{
    using TelteRel.Core;
    using TelteRel.Core.BaseTypes.BaseDataTypes;
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.LicenseStorage;
    using TelteRel.Core.Presenters;
    using TelteRel.Core.Presenters.Misc;
    using TelteRel.Core.RenderingCommon;
    using TelteRel.Interface.DataReaders;
    using TelteRel.ValueData.DataReaders;
    using TelteRel.ValueData.PresentationData;
    using ValueSurfaceRendering;
    using System.Runtime.CompilerServices;

    internal class ValueSurfacePresenter : BaseRenderDataTracker<ValueSurface>
    {
        private readonly BaseRedrawTracker redrawTracker;
        private readonly ColorMapContainerSurrogateTracker colorMapTracker;
        private readonly PositionBaseSurrogateReaderTracker<ValueSurface, ValueSurfaceSurrogate, IValueSurfaceDataWriter, IDataReader<IValueSurfaceDataWriter>> positionTracker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ValueSurfacePresenter()
        {
            // If this check fails, the static constructor throws, and every later use of the type
            // fails with a TypeInitializationException.
            if (!LicenseStorage.Check(Types.Gallaren))
                throw new System.ComponentModel.LicenseException(typeof(ValueSurfacePresenter), "License exception");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValueSurfacePresenter(ValueSurface surface, PresenterCreationArg creationArg, ParentInfo parentInfo) : base(surface, creationArg)
        {
            positionTracker = new PositionBaseSurrogateReaderTracker<ValueSurface, ValueSurfaceSurrogate, IValueSurfaceDataWriter, IDataReader<IValueSurfaceDataWriter>>(surface, creationArg, value => value.Reader, parentInfo);
            positionTracker.Activate();

            colorMapTracker = new ColorMapContainerSurrogateTracker(surface, creationArg);
            colorMapTracker.Activate();

            // This presenter watches the extra redraw property names, while the series presenter
            // watches the base set.
            redrawTracker = new BaseRedrawTracker(surface, ExtraRedrawRegistration.ExtraRedrawRegistrar.ExtraRedrawPropertyNames, creationArg.PresentationTracker);
            BoundsTracker = positionTracker.BoundsTracker;

            // The global:: qualifier is required. Inside this class, the bare name
            // ValueSurfacePresenter would resolve to this class itself rather than to the
            // renderer.
            DataRenderer = new global::ValueSurfacePresenters.ValueSurfacePresenter(surface, DataIndex, creationArg, colorMapTracker, positionTracker);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();

            // Here the redraw tracker is released first, unlike the series presenter, which
            // releases it last.
            redrawTracker.Dispose();
            colorMapTracker.Dispose();
            positionTracker.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsOpaque()
        {
            // Exact equality is used. For example, an Opacity of 0.999 makes the surface
            // translucent.
            return RenderData.Opacity == 1;
        }
    }
}
