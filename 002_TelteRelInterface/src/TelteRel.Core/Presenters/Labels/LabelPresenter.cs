using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Presenters.Labels
{
	internal class LabelPresenter : BaseRenderDataTracker<Label>
	{
		private static readonly HashSet<string> RedrawProperties = BaseRegistrationHelper.MergeWithBase(BaseRegistrationHelper.PropNamesForRedraw,
			nameof(Label.Position),
			nameof(Label.Text),
			nameof(Label.IsBold),
			nameof(Label.FontFamily),
			nameof(Label.FontSize),
			nameof(Label.FontColor),
			nameof(Label.Background),
			nameof(Label.BorderThickness),
			nameof(Label.BorderColor),
			nameof(Label.MarkerColor),
			nameof(Label.MarkerRadius),
			nameof(Label.IsVertical));

		private readonly BaseRedrawTracker redrawTracker;

		static LabelPresenter()
		{
			if (!LicenseStorage.LicenseStorage.Check(Types.Basic))
			{
				throw new LicenseException(typeof(LabelPresenter), Localization.StringTable.GetString(5116));
			}
		}

		public LabelPresenter(Label label, PresenterCreationArg creationArg, ParentInfo parentInfo)
			: base(label, creationArg)
		{
			var surrogate = SurrogateManager.EngageSurrogate<LabelDataSurrogate>(label);
			redrawTracker = new BaseRedrawTracker(label, RedrawProperties, creationArg.PresentationTracker);
			BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(label, null, creationArg, parentInfo, surrogate.InitialBoundsCache);
			DataRenderer = new LabelRenderer(label, DataIndex, creationArg, surrogate);
		}

		public override void Dispose()
		{
			base.Dispose();
			redrawTracker.Dispose();
			SurrogateManager.ReleaseSurrogate(RenderData);
		}

		protected override bool IsOpaque()
		{
			return false;
		}
	}
}
