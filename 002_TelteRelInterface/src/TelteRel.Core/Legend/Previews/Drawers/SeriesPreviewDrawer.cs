/*
 * Draws a 34×24 legend icon for a series. A horizontal line in the series pattern, color and
 * thickness crosses the middle, and the marker bitmap, tinted with the marker color, is drawn
 * centered over it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

#nullable enable
namespace TelteRel.Core.Legend.Previews.Drawers;

public class SeriesPreviewDrawer : PreviewDrawer<Series>
{
  public override Bitmap DrawPreview(Series primitive, IColorMapOwner chart)
  {
    if (primitive == null)
      throw new ArgumentNullException(nameof (primitive));
    Bitmap bitmap = new Bitmap(34, 24);
    int width = bitmap.Width;
    int height = bitmap.Height;
    using (System.Drawing.Graphics from = System.Drawing.Graphics.FromImage((Image) bitmap))
    {
      from.Clear(System.Drawing.Color.Transparent);
      // A thickness at or below float.Epsilon draws no line at all.
      if (primitive.Thickness > float.Epsilon)
      {
        using (System.Drawing.Pen pen = SeriesPreviewDrawer.CreatePen(primitive))
        {
          // Shifts where the dash pattern starts along the line.
          pen.DashOffset = (float) width / 2f;
          from.DrawLine(pen, 0, height / 2, width, height / 2);
        }
      }
      // Centers the marker. For example, MarkerSize 10 is drawn at ((34 - 10) / 2, (24 - 10) / 2)
      // = (12, 7).
      if (primitive.MarkerStyle != MarkerStyle.None && primitive.MarkerSize > 0)
        from.DrawImage((Image) MarkerMapper.GetBitmap(primitive.MarkerStyle).AsMask(primitive.MarkerColor.GetTrimmedAlpha().ToGdiColor()), (width - primitive.MarkerSize) / 2, (height - primitive.MarkerSize) / 2, primitive.MarkerSize, primitive.MarkerSize);
    }
    return bitmap;
  }

  private static System.Drawing.Pen CreatePen(Series series)
  {
    System.Drawing.Pen pen;
    // DashDash alternates 5 on and 5 off. DashDot uses 5 on, 2 off, 2 on, 2 off. Only the solid
    // branch trims alpha from the color.
    if (series.PatternStyle == PatternStyle.DashDash)
    {
      float[] dashPattern = new float[2]{ 5f, 5f };
      pen = new System.Drawing.Pen(series.Color.ToGdiColor())
      {
        DashPattern = dashPattern
      };
    }
    else if (series.PatternStyle == PatternStyle.DashDot)
    {
      float[] dashPattern = new float[4]{ 5f, 2f, 2f, 2f };
      pen = new System.Drawing.Pen(series.Color.ToGdiColor())
      {
        DashPattern = dashPattern
      };
    }
    else
      pen = new System.Drawing.Pen(series.Color.GetTrimmedAlpha().ToGdiColor());
    // Width is set after creation so that all three branches share it.
    pen.Width = series.Thickness;
    return pen;
  }
}
