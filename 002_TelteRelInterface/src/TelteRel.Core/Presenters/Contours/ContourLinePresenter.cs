using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Presenters.Contours
{
	internal class ContourLinePresenter : BaseRenderDataTracker<ContourLine>
	{
		private static readonly HashSet<string> ContourRedrawProperties = new HashSet<string>
		{
			nameof(Contour.Color),
			nameof(Contour.Thickness),
			nameof(Contour.Level),
			nameof(Contour.IsVisible),
		};

		private readonly IPresentationTracker presentationTracker;

		private readonly BaseRedrawTracker redrawTracker;

		private readonly BaseRedrawTracker contourRedrawTracker;

		static ContourLinePresenter()
		{
			if (!LicenseStorage.LicenseStorage.Check(Types.Basic))
			{
				throw new LicenseException(typeof(ContourLinePresenter), Localization.StringTable.GetString(5116));
			}
		}

		public ContourLinePresenter(ContourLine contourLine, PresenterCreationArg creationArg, ParentInfo parentInfo)
			: base(contourLine, creationArg)
		{
			presentationTracker = creationArg.PresentationTracker;
			var surrogate = SurrogateManager.EngageSurrogate<ContourLineSurrogate>(contourLine);
			redrawTracker = new BaseRedrawTracker(contourLine, BaseRegistrationHelper.PropNamesForRedraw, presentationTracker);
			contourRedrawTracker = new BaseRedrawTracker(contourLine.Contour, ContourRedrawProperties, presentationTracker);
			contourLine.LinePositionsProvider.ContoursChanged += OnContoursChanged;
			BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(contourLine, null, creationArg, parentInfo, surrogate.InitialBoundsCache);
			DataRenderer = new ContourLineRenderer(contourLine, DataIndex, creationArg, surrogate);
		}

		private void OnContoursChanged(object sender, OneAxisBounds? invalidatedBounds)
		{
			presentationTracker.PresentationChanged();
		}

		public override void Dispose()
		{
			base.Dispose();
			RenderData.LinePositionsProvider.ContoursChanged -= OnContoursChanged;
			redrawTracker.Dispose();
			contourRedrawTracker.Dispose();
			SurrogateManager.ReleaseSurrogate(RenderData);
		}

		protected override bool IsOpaque()
		{
			return RenderData.Contour.Color.IsOpaque;
		}
	}
}
