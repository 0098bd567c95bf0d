using TelteRel.Core;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.ValueData.PresentationData;
using System.Drawing;

namespace ValueSurfaceLegend
{
    /// <summary>
    /// <see cref="IPreviewDrawer{T}"/> for <see cref="ValueSurface"/>.
    /// </summary>
    internal class ValueSurfacePreviewDrawer : PreviewDrawer<ValueSurface>
    {
        /// <summary>
        /// Gets legend item preview from specified <paramref name="o"/>.
        /// </summary>
        /// <param name="o">Primitive to get preview from.</param>
        /// <param name="chart">An owner of <paramref name="o"/>.</param>
        /// <returns>Preview of legend item for <paramref name="o"/>.</returns>
        public override Bitmap DrawPreview(ValueSurface o, IColorMapOwner chart)
        {
            // The returned bitmap belongs to the caller, who must dispose it.
            Bitmap result = new Bitmap(48, 24);

            using (Graphics g = Graphics.FromImage(result))
            {
                // The gradient comes from the chart's color map and covers the full bitmap.
                ColorLegendPreviewHelper.DrawGradient(g, chart.ColorMapContainer.ColorMap, 48, 24);
                // The icon is a blue mask, centred at x = (48 - 24) / 2 = 12.
                g.DrawImage(
                    ImageResources.ImageResourceLookup.surface.AsMask(Color.Blue),
                    new Rectangle(12, 0, 24, 24));

                // Only the Graphics is disposed here. The drawn bitmap survives and is returned.
                return result;
            }
        }
    }
}
