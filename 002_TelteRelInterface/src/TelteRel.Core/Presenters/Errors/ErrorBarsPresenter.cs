using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Presenters.Errors
{
	internal class ErrorBarsPresenter : BaseRenderDataTracker<ErrorBars>
	{
		private static readonly HashSet<string> RedrawProperties = BaseRegistrationHelper.MergeWithBase(BaseRegistrationHelper.PropNamesForRedraw,
			nameof(ErrorBars.Data),
			nameof(ErrorBars.Color),
			nameof(ErrorBars.AreaAlphaCoefficient),
			nameof(ErrorBars.ErrorsOffsetDirection),
			nameof(ErrorBars.ErrorPresentaionType),
			nameof(ErrorBars.PresentationType),
			nameof(ErrorBars.MainLineThickness),
			nameof(ErrorBars.SecondaryLineThickness));

		private readonly BaseRedrawTracker redrawTracker;

		static ErrorBarsPresenter()
		{
			if (!LicenseStorage.LicenseStorage.Check(Types.Basic))
			{
				throw new LicenseException(typeof(ErrorBarsPresenter), Localization.StringTable.GetString(5116));
			}
		}

		public ErrorBarsPresenter(ErrorBars errorBars, PresenterCreationArg creationArg, ParentInfo parentInfo)
			: base(errorBars, creationArg)
		{
			var surrogate = SurrogateManager.EngageSurrogate<ErrorBarsDataSurrogate>(errorBars);
			redrawTracker = new BaseRedrawTracker(errorBars, RedrawProperties, creationArg.PresentationTracker);
			BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(errorBars, null, creationArg, parentInfo, surrogate.InitialBoundsCache);
			DataRenderer = new ErrorBarsRenderer(errorBars, DataIndex, creationArg, surrogate);
		}

		public override void Dispose()
		{
			base.Dispose();
			redrawTracker.Dispose();
			SurrogateManager.ReleaseSurrogate(RenderData);
		}

		protected override bool IsOpaque()
		{
			return RenderData.Color.IsOpaque
				&& (RenderData.ErrorPresentaionType == ErrorPresentaionType.Bars || RenderData.PresentationType == PresentationType.ValueOnly);
		}
	}
}
