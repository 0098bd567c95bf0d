/*
 * Turns a ColorMap into a horizontal GDI+ gradient. GetColorBlend lists the bottom color at 0,
 * each stop's bottom and top colors at the stop's relative position, and the top color at 1. It
 * sorts these entries by position and copies them into ColorBlend arrays. GetGradientBrush
 * attaches that blend to a brush, and DrawGradient fills a rectangle with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;

#nullable enable
namespace TelteRel.Core.Legend.Previews.Drawers;

public static class ColorLegendPreviewHelper
{
  /// <summary>
  /// A single shared comparer instance, reused by every GetColorBlend call.
  /// </summary>
  private static readonly ColorLegendPreviewHelper.ColorStopComparer comparer = new ColorLegendPreviewHelper.ColorStopComparer();

  public static void DrawGradient(System.Drawing.Graphics graphics, ColorMap colorMap, int width, int height)
  {
    ColorLegendPreviewHelper.DrawGradient(graphics, colorMap, 0, 0, width, height);
  }

  public static void DrawGradient(
    System.Drawing.Graphics graphics,
    ColorMap colorMap,
    int x,
    int y,
    int width,
    int height)
  {
    using (LinearGradientBrush brush = ColorLegendPreviewHelper.GetGradientBrush(colorMap, width, height))
      graphics.FillRectangle((Brush) brush, x, y, width, height);
  }

  public static LinearGradientBrush GetGradientBrush(ColorMap colorMap, int width, int height)
  {
    // Angle 0 runs the gradient left to right. The two black end colors are replaced by the
    // InterpolationColors blend.
    return new LinearGradientBrush(new Rectangle(0, 0, width, height), Color.Black, Color.Black, 0.0f)
    {
      InterpolationColors = ColorLegendPreviewHelper.GetColorBlend(colorMap)
    };
  }

  public static ColorBlend GetColorBlend(ColorMap colorMap)
  {
    ColorLegendPreviewHelper.GradientBuilder builder = default;
    // One slot for the bottom color, one for the top, and two per stop. For example, 3 stops give
    // 2 + 6 = 8 slots, and every slot is filled, so the sort below covers the whole array.
    int length = 2 + colorMap.ColorStops.Count * 2;
    builder.entries = new ColorLegendPreviewHelper.PositionedColor[length];
    builder.count = 0;
    ColorLegendPreviewHelper.AddEntry(colorMap.Bottom, 0.0f, ref builder);
    foreach (ColorStop colorStop in colorMap.ColorStops)
    {
      // A stop's bottom and top colors share one position, which makes a sharp color step at that
      // stop.
      ColorLegendPreviewHelper.AddEntry(colorStop.BotColor, colorStop.RelativePosition, ref builder);
      ColorLegendPreviewHelper.AddEntry(colorStop.TopColor, colorStop.RelativePosition, ref builder);
    }
    ColorLegendPreviewHelper.AddEntry(colorMap.Top, 1f, ref builder);
    // Sorting puts the positions in rising order from 0 to 1, so stops listed out of order still
    // land in place.
    Array.Sort<ColorLegendPreviewHelper.PositionedColor>(builder.entries, 0, builder.entries.Length, (IComparer<ColorLegendPreviewHelper.PositionedColor>) ColorLegendPreviewHelper.comparer);
    builder.colors = new System.Drawing.Color[length];
    builder.positions = new float[length];
    // Count is reset so AddColor can reuse it as the write index for the output arrays.
    builder.count = 0;
    foreach (ColorLegendPreviewHelper.PositionedColor entry in builder.entries)
      ColorLegendPreviewHelper.AddColor(entry.Color, entry.Position, ref builder);
    return new ColorBlend() { Colors = builder.colors, Positions = builder.positions };
  }

  private static void AddEntry(
    Color4 color,
    float position,
    ref ColorLegendPreviewHelper.GradientBuilder builder)
  {
    ColorLegendPreviewHelper.PositionedColor[] entries = builder.entries;
    int count = builder.count;
    // Writes at the old count and then advances it, so entries are filled in the order they are
    // added.
    builder.count = count + 1;
    int index = count;
    ColorLegendPreviewHelper.PositionedColor entry;
    entry.Color = color;
    entry.Position = position;
    entries[index] = entry;
  }

  private static void AddColor(
    Color4 color,
    float position,
    ref ColorLegendPreviewHelper.GradientBuilder builder)
  {
    builder.colors[builder.count] = color.ToGdiColor();
    builder.positions[builder.count] = position;
    int count = builder.count;
    builder.count = count + 1;
  }

  /// <summary>
  /// Orders entries by Position ascending and ignores their colors.
  /// </summary>
  private class ColorStopComparer : IComparer<ColorLegendPreviewHelper.PositionedColor>
  {
    public int Compare(ColorLegendPreviewHelper.PositionedColor x, ColorLegendPreviewHelper.PositionedColor y)
    {
      return x.Position.CompareTo(y.Position);
    }
  }

  private struct PositionedColor
  {
    public Color4 Color;
    public float Position;
  }

  /// <summary>
  /// Passed by ref to AddEntry and AddColor, so their changes to count and to the arrays carry back
  /// to GetColorBlend.
  /// </summary>
  private struct GradientBuilder
  {
    public ColorLegendPreviewHelper.PositionedColor[] entries;
    public int count;
    public System.Drawing.Color[] colors;
    public float[] positions;
  }
}
