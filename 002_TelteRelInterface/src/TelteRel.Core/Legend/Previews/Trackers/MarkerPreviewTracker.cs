using System.Drawing;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Legend.Previews.Trackers
{
	internal class MarkerPreviewTracker : BasePreviewTracker
	{
		private readonly BasePreviewTracker markedDataTracker;

		public MarkerPreviewTracker(Marker data, IColorMapOwner chart)
		{
			markedDataTracker = PreviewTrackerResolver.GetPreviewTracker(data.RenderData, chart);
			markedDataTracker.PreviewChanged += RaisePreviewChanged;
		}

		public override Bitmap Preview => markedDataTracker.Preview;

		public override void Dispose()
		{
			markedDataTracker.PreviewChanged -= RaisePreviewChanged;
			markedDataTracker.Dispose();
		}
	}
}
