using TelteRel.Core;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.ValueData.PresentationData;
using System.Drawing;

namespace ValueRasterLegend
{
    /// <summary>
    /// <see cref="IPreviewDrawer{T}"/> for <see cref="ValueRasterData"/>.
    /// </summary>
    internal class ValueRasterPreviewDrawer : PreviewDrawer<ValueRasterData>
    {
        /// <summary>
        /// Gets legend item preview from specified <paramref name="o"/>.
        /// </summary>
        /// <param name="o">Primitive to get preview from.</param>
        /// <param name="chart">An owner of <paramref name="o"/>.</param>
        /// <returns>Preview of legend item for <paramref name="o"/>.</returns>
        public override Bitmap DrawPreview(ValueRasterData o, IColorMapOwner chart)
        {
            // Cloned so the caller gets its own bitmap to draw on or dispose, separate from the
            // resource object. Clone returns object, hence the cast.
            return (Bitmap)ImageResources.ImageResourceLookup.rasterdata.Clone();
        }
    }
}
