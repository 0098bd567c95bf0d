using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Presenters.Lines
{
	internal class LinePresenter : BaseRenderDataTracker<Line>
	{
		private static readonly HashSet<string> RedrawProperties = BaseRegistrationHelper.MergeWithBase(BaseRegistrationHelper.PropNamesForRedraw,
			nameof(Line.Points),
			nameof(Line.Color),
			nameof(Line.Strip),
			nameof(Line.Thickness));

		private readonly BaseRedrawTracker redrawTracker;

		static LinePresenter()
		{
			if (!LicenseStorage.LicenseStorage.Check(Types.Basic))
			{
				throw new LicenseException(typeof(LinePresenter), Localization.StringTable.GetString(5116));
			}
		}

		public LinePresenter(Line line, PresenterCreationArg creationArg, ParentInfo parentInfo)
			: base(line, creationArg)
		{
			var surrogate = SurrogateManager.EngageSurrogate<LineDataSurrogate>(line);
			redrawTracker = new BaseRedrawTracker(line, RedrawProperties, creationArg.PresentationTracker);
			BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(line, null, creationArg, parentInfo, surrogate.InitialBoundsCache);
			DataRenderer = new LineDataRenderer(line, DataIndex, creationArg, surrogate);
		}

		public override void Dispose()
		{
			base.Dispose();
			redrawTracker.Dispose();
			SurrogateManager.ReleaseSurrogate(RenderData);
		}

		protected override bool IsOpaque()
		{
			return RenderData.Color.IsOpaque;
		}
	}
}
