using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Presenters.Lines
{
	internal class FixedStepLinePresenter : BaseRenderDataTracker<BaseFixedStepLine>
	{
		private static readonly HashSet<string> RedrawProperties = BaseRegistrationHelper.MergeWithBase(BaseRegistrationHelper.PropNamesForRedraw,
			nameof(BaseFixedStepLine.Values),
			nameof(BaseFixedStepLine.Color),
			nameof(BaseFixedStepLine.Strip),
			nameof(BaseFixedStepLine.Thickness),
			"origin",
			"argumentAxisUnit",
			"valueAxisUnit");

		private readonly BaseRedrawTracker redrawTracker;

		static FixedStepLinePresenter()
		{
			if (!LicenseStorage.LicenseStorage.Check(Types.Basic))
			{
				throw new LicenseException(typeof(FixedStepLinePresenter), Localization.StringTable.GetString(5116));
			}
		}

		public FixedStepLinePresenter(BaseFixedStepLine line, PresenterCreationArg creationArg, ParentInfo parentInfo)
			: base(line, creationArg)
		{
			var surrogate = SurrogateManager.EngageSurrogate<FixedStepLineSurrogate>(line);
			redrawTracker = new BaseRedrawTracker(line, RedrawProperties, creationArg.PresentationTracker);
			BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(line, null, creationArg, parentInfo, surrogate.InitialBoundsCache);
			DataRenderer = new FixedStepLineRenderer(line, DataIndex, creationArg, surrogate);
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
