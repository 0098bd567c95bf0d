using System.Drawing;

namespace TelteRel.Core.Legend.Previews.Drawers
{
	public abstract class PreviewDrawer<T>
	{
		public abstract Bitmap DrawPreview(T data, IColorMapOwner chart);
	}
}
