using TelteRel.Core;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.ValueData.PresentationData;
using System.Drawing;

namespace ValuePointsLegend
{
    /// <summary>
    /// <see cref="IPreviewDrawer{T}"/> for <see cref="ValuePoints"/>.
    /// </summary>
    internal class PointsPreviewDrawer : PreviewDrawer<ValuePoints>
    {
        /// <summary>
        /// Gets legend item preview from specified <paramref name="o"/>.
        /// </summary>
        /// <param name="o">Primitive to get preview from.</param>
        /// <param name="chart">An owner of <paramref name="o"/>.</param>
        /// <returns>Preview of legend item for <paramref name="o"/>.</returns>
        public override Bitmap DrawPreview(ValuePoints o, IColorMapOwner chart)
        {
            // The caller owns the returned bitmap and must dispose it.
            Bitmap result = new Bitmap(48, 24);

            using (Graphics g = Graphics.FromImage(result))
            {
                // The gradient fills the whole 48x24 area from the chart's color map.
                ColorLegendPreviewHelper.DrawGradient(g, chart.ColorMapContainer.ColorMap, 48, 24);

                // The 24x24 icon is centred horizontally: (48 - 24) / 2 = 12.
                g.DrawImage(
                    ImageResources.ImageResourceLookup.points.AsMask(Color.White), 
                    new Rectangle(12, 0, 24, 24));

                // Leaving the using block disposes only the Graphics. The bitmap keeps what was
                // drawn.
                return result;
            }
        }
    }
}
