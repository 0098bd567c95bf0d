/*
 * Draws a 100×100 legend icon for an ROI widget. RoiType selects a shape, which is filled with the
 * ROI color and outlined in black. A red vertical line, a green horizontal line and a blue circle
 * are then drawn over it.
 */
using System.Drawing;
using TelteRel.Core;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Widget;

namespace RoiPreviews;

internal class RoiPreviewDrawer : PreviewDrawer<RoiControllerWidget>
{
  public override Bitmap DrawPreview(RoiControllerWidget widget, IColorMapOwner chart)
  {
    Bitmap bitmap = new Bitmap(100, 100);
    // Inset 9 px on every side: 9 + 82 = 91, which leaves 9 px of the 100 px bitmap on the right
    // and bottom.
    Rectangle rectangle = new Rectangle(9, 9, 82, 82);
    using (System.Drawing.Graphics from = System.Drawing.Graphics.FromImage((Image) bitmap))
    {
      // An RoiType with no case here draws no shape, but the lines and circle below are still
      // drawn.
      switch (widget.RoiType)
      {
        // A 40 px square centered in the bitmap, from 30 to 70 on both axes.
        case RoiType.Cube:
          Rectangle rect1 = new Rectangle(30, 30, 40, 40);
          using (SolidBrush brush = new SolidBrush(widget.RoiColor.ToGdiColor()))
          {
            from.FillRectangle((Brush) brush, rect1);
            using (System.Drawing.Pen pen = RoiPreviewDrawer.CreatePen(TelteRel.Interface.Data.Colors.Black, 2))
              from.DrawRectangle(pen, rect1);
            break;
          }
        // A wider 60×40 rectangle drawn for the cylinder, centered like the cube.
        case RoiType.Cylinder:
          Rectangle rect2 = new Rectangle(20, 30, 60, 40);
          using (SolidBrush brush = new SolidBrush(widget.RoiColor.ToGdiColor()))
          {
            from.FillRectangle((Brush) brush, rect2);
            using (System.Drawing.Pen pen = RoiPreviewDrawer.CreatePen(TelteRel.Interface.Data.Colors.Black, 2))
              from.DrawRectangle(pen, rect2);
            break;
          }
        // A 60 px circle centered in the bitmap, from 20 to 80 on both axes.
        case RoiType.Sphere:
          Rectangle rect3 = new Rectangle(20, 20, 60, 60);
          using (SolidBrush brush = new SolidBrush(widget.RoiColor.ToGdiColor()))
          {
            from.FillEllipse((Brush) brush, rect3);
            using (System.Drawing.Pen pen = RoiPreviewDrawer.CreatePen(TelteRel.Interface.Data.Colors.Black, 2))
              from.DrawEllipse(pen, rect3);
            break;
          }
      }
      using (System.Drawing.Pen pen = RoiPreviewDrawer.CreatePen(TelteRel.Interface.Data.Colors.Red, 5))
      {
        // Both lines are placed at 48 on their axis, so they cross near the center of the 100 px
        // bitmap.
        int num = 48;
        from.DrawLine(pen, num, 0, num, 100);
      }
      using (System.Drawing.Pen pen = RoiPreviewDrawer.CreatePen(TelteRel.Interface.Data.Colors.Green, 5))
      {
        int num = 48;
        from.DrawLine(pen, 0, num, 100, num);
      }
      using (System.Drawing.Pen pen = RoiPreviewDrawer.CreatePen(TelteRel.Interface.Data.Colors.Blue, 5))
        from.DrawEllipse(pen, rectangle);
    }
    return bitmap;
  }

  /// <summary>
  /// Converts the Color4 to a GDI color; callers dispose the returned pen, as the using blocks
  /// above do.
  /// </summary>
  internal static System.Drawing.Pen CreatePen(Color4 color, int width)
  {
    return new System.Drawing.Pen(color.ToGdiColor(), (float) width);
  }
}
