/*
 * Builds a 48×24 legend preview bitmap for a value series by layering three things on a
 * transparent canvas: the chart's color-map gradient, a one-pixel line styled from the series'
 * pattern, and a centred white marker. DrawPreview owns the Graphics and disposes each pen that
 * GetPen creates; the caller receives the bitmap.
 */
using System.Drawing;
using TelteRel.Core;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.ValueData.PresentationData;

namespace TelteRel.ValueData.Legend
{
    using TelteRel.Core.DirectX.Utils;
    using TelteRel.Core.Shaders.BaseTypes;
    using TelteRel.Interface.Data;
    using TelteRel.Interface.PresentationData;
    using System;
    using Graphics = System.Drawing.Graphics;

    /// <summary>
    /// Default preview factory for <see cref="ValueSeries"/>.
    /// </summary>
    public class ValueSeriesPreviewDrawer : PreviewDrawer<ValueSeries>
    {
        /// <summary>
        /// Opaque white marker color.
        /// </summary>
        private static readonly Color4 markerColor = Colors.White;

        /// <summary>
        /// Constructs default <see cref="ValueSeriesPreviewDrawer"/>.
        /// </summary>
        public ValueSeriesPreviewDrawer()
        {
        }

        /// <summary>
        /// Creates legend item preview from <paramref name="primitive"/>.
        /// </summary>
        /// <param name="primitive">Primitive to create preview from.</param>
        /// <param name="chart">The owner of <paramref name="primitive"/>.</param>
        /// <returns>Preview.</returns>
        public override Bitmap DrawPreview(ValueSeries primitive, IColorMapOwner chart)
        {
            if (primitive == null)
            {
                // A null series fails here, before any bitmap is allocated.
                throw new ArgumentNullException(nameof(primitive));
            }

            Bitmap result = new Bitmap(48, 24);
            int w = result.Width;
            int h = result.Height;

            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(Color.Transparent);

                // The literal 48 and 24 repeat the bitmap size, so resizing the bitmap means
                // changing both places.
                ColorLegendPreviewHelper.DrawGradient(
                    g, 
                    chart.ColorMapContainer.ColorMap, 
                    48, 
                    24);

                // A thickness at or below float.Epsilon hides the line, but any larger thickness
                // still draws at the fixed width of 1 set in GetPen.
                if (primitive.Thickness > float.Epsilon)
                {
                    using (Pen pen = GetPen(primitive))
                    {
                        pen.DashOffset = 0f;
                        // The line runs from x=6 to x=42 at y=12, leaving a 6-pixel margin at each
                        // end.
                        g.DrawLine(pen, 6, h / 2, w - 6, h / 2);
                    }
                }

                bool noMarkers = primitive.MarkerStyle == MarkerStyle.None ||
                                 primitive.MarkerSize <= 0;
                if (!noMarkers)
                {
                    // The marker is centred, so a size of 10 gives a left edge of (48-10)/2 = 19
                    // and a top edge of (24-10)/2 = 7.
                    g.DrawImage(MarkerMapper.GetBitmap(primitive.MarkerStyle).AsMask(markerColor.GetTrimmedAlpha().ToGdiColor()),
                                (w - primitive.MarkerSize) / 2,
                                (h - primitive.MarkerSize) / 2,
                                primitive.MarkerSize,
                                primitive.MarkerSize);
                }
            }

            return result;
        }

        private static Pen GetPen(ValueSeries o)
        {
            Pen pen;
            switch (o.PatternStyle)
            {
                case PatternStyle.DashDash:
                    // GDI+ dash lengths are in multiples of the pen width, so at width 1 this is 5
                    // pixels on and 5 off.
                    float[] dash = { 5f, 5f };
                    pen = new Pen(Color.Black) { DashPattern = dash };
                    break;
                case PatternStyle.DashDot:
                    // This pattern is a 5-pixel dash, a 2-pixel gap, a 2-pixel dot and a 2-pixel
                    // gap.
                    float[] dashDot = { 5f, 2f, 2f, 2f };
                    pen = new Pen(Color.Black) { DashPattern = dashDot };
                    break;
                case PatternStyle.Solid:
                // Solid and unrecognised styles get a white pen, while the dashed styles are drawn
                // in black.
                default:
                    pen = new Pen(Color.White);
                    break;
            }

            pen.Width = 1f;

            return pen;
        }
    }
}
