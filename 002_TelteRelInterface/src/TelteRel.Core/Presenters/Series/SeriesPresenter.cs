using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Interface.DataReaders;
using SeriesData = TelteRel.Interface.PresentationData.Series;

namespace TelteRel.Core.Presenters.Series
{
	internal class SeriesPresenter : BaseRenderDataTracker<SeriesData>
	{
		private readonly SeriesSurrogate surrogate;

		private readonly BaseRedrawTracker redrawTracker;

		private readonly PositionBaseSurrogateReaderTracker<SeriesData, PositionSurrogate, IPositionMaskDataWriter, IDataReader<IPositionMaskDataWriter>> positionTracker;

		static SeriesPresenter()
		{
			if (!LicenseStorage.LicenseStorage.Check(Types.Basic))
			{
				throw new LicenseException(typeof(SeriesPresenter), Localization.StringTable.GetString(5116));
			}
		}

		public SeriesPresenter(SeriesData series, PresenterCreationArg creationArg, ParentInfo parentInfo)
			: base(series, creationArg)
		{
			surrogate = SurrogateManager.EngageSurrogate<SeriesSurrogate>(series);
			redrawTracker = new BaseRedrawTracker(series, Presets.SeriesStyling.SeriesPresenterRegistration.RedrawProperties, creationArg.PresentationTracker);

			positionTracker = new PositionBaseSurrogateReaderTracker<SeriesData, PositionSurrogate, IPositionMaskDataWriter, IDataReader<IPositionMaskDataWriter>>(
				series, creationArg, data => data.Reader, parentInfo);
			positionTracker.Activate();
			BoundsTracker = positionTracker.BoundsTracker;

			DataRenderer = new SeriesRenderer(series, DataIndex, creationArg, surrogate, positionTracker);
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
			return RenderData.Color.IsOpaque && RenderData.MarkerColor.IsOpaque;
		}
	}
}
