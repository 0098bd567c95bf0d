/*
 * Renders a 48×24 legend icon filled with the chart's color map gradient and ignores the data
 * argument. The Graphics is disposed when the using block ends, but the returned bitmap stays
 * usable.
 */
using System.Drawing;
using TelteRel.Core.Legend.Previews.Drawers;

#nullable enable
namespace TelteRel.Core.Legend.Previews.Drawers;

public class ColorLegendPreviewDrawer<TData> : PreviewDrawer<TData>
{
  public override Bitmap DrawPreview(TData data, IColorMapOwner chart)
  {
    Bitmap bitmap = new Bitmap(48, 24);
    using (System.Drawing.Graphics from = System.Drawing.Graphics.FromImage((Image) bitmap))
    {
      ColorLegendPreviewHelper.DrawGradient(from, chart.ColorMapContainer.ColorMap, 48, 24);
      return bitmap;
    }
  }
}
