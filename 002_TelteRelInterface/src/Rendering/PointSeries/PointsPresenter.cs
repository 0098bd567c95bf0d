namespace Rendering.PointSeries
{
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using TelteRel.Core.BaseTypes;
    using TelteRel.Core.BaseTypes.BaseDataTypes;
    using TelteRel.Core.CommonInfrastructure;
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.LicenseStorage;
    using TelteRel.Core.Presenters;
    using TelteRel.Core.Presenters.Misc;
    using TelteRel.Interface.Data;
    using TelteRel.Interface.DataReaders;
    using TelteRel.Interface.PresentationData;
    using TelteRel.Interface.Utilities;
    using SharpDX;
    using SharpDX.Direct3D;
    using SharpDX.Direct3D11;
    using Data.PointSurrogates;
    using Registration.SurrogateRedraw;

    internal class PointsPresenter : BaseRenderDataTracker<SingleColorPoints>
    {
        static PointsPresenter()
        {
            if (!LicenseStorage.Check(Types.Basic))
            {
                throw new LicenseException(typeof(PointsPresenter), Localization.StringTable.GetString(5116));
            }
        }

        private readonly PositionBaseSurrogateReaderTracker<SingleColorPoints, PositionSurrogate, IPositionMaskDataWriter, IDataReader<IPositionMaskDataWriter>> positionTracker;
        private readonly PointsSurrogate pointsSurrogate;
        private readonly BaseRedrawTracker redrawTracker;

        public PointsPresenter(SingleColorPoints points, PresenterCreationArg creationArg, ParentInfo parentInfo) : base(points, creationArg)
        {
            pointsSurrogate = SurrogateManager.EngageSurrogate<PointsSurrogate>(points);

            redrawTracker = new BaseRedrawTracker(points, SurrogateRegistration.RedrawProperties, creationArg.PresentationTracker);

            positionTracker = new PositionBaseSurrogateReaderTracker<SingleColorPoints, PositionSurrogate, IPositionMaskDataWriter, IDataReader<IPositionMaskDataWriter>>(points, creationArg, data => data.Reader, parentInfo);

            positionTracker.Activate();
            BoundsTracker = positionTracker.BoundsTracker;

            DataRenderer = new PointsRenderer(points, DataIndex, creationArg, pointsSurrogate, positionTracker);
        }

        public override void Dispose()
        {
            base.Dispose();
            SurrogateManager.ReleaseSurrogate(RenderData);
            redrawTracker.Dispose();
            positionTracker.Dispose();
        }

        protected override bool IsOpaque()
        {
            return RenderData.Color.IsOpaque;
        }
    }
}
