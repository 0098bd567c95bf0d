using System.Drawing;

namespace TelteRel.Core.Legend.Previews.Trackers
{
	public class EmptyPreviewTracker : BasePreviewTracker
	{
		public override Bitmap Preview => null;
	}
}
