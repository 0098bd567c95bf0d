using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using BoundsManagerHost;

namespace TelteRel.Core.DataManagement
{
	public class PresenterCreationArg
	{
		public readonly ChartCore ChartCore;

		public readonly IPresentationTracker PresentationTracker;

		public readonly DataRegistration DataRegistration;

		public readonly IColorMapExtractor ColorMapExtractor;

		public readonly PresenterSyncTarget InvalidableCache;

		public readonly IBoundsComputationRegistration BoundsComputationRegistration;

		public PresenterSyncTarget ChangeNotifier => InvalidableCache;

		internal PresenterCreationArg(
			ChartCore chartCore,
			IPresentationTracker presentationTracker,
			DataRegistration dataRegistration,
			IColorMapExtractor colorMapExtractor,
			PresenterSyncTarget syncTarget,
			BoundsManager boundsManager)
		{
			ChartCore = chartCore;
			PresentationTracker = presentationTracker;
			DataRegistration = dataRegistration;
			ColorMapExtractor = colorMapExtractor;
			InvalidableCache = syncTarget;
			BoundsComputationRegistration = boundsManager;
		}
	}
}
