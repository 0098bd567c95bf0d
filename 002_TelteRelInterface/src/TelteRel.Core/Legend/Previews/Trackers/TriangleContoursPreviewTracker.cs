using System.Collections.Generic;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Legend.Previews.Trackers
{
	internal class TriangleContoursPreviewTracker : SimplePreviewTracker<TriangleContoursRenderData>
	{
		private static readonly HashSet<string> NoProperties = new HashSet<string>();

		private static readonly ColorLegendPreviewDrawer<TriangleContoursRenderData> Drawer = new ColorLegendPreviewDrawer<TriangleContoursRenderData>();

		public TriangleContoursPreviewTracker(TriangleContoursRenderData data, IColorMapOwner chart)
			: base(NoProperties, data, chart, Drawer)
		{
		}
	}
}
