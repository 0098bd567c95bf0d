/*
 * Holds a selection rectangle's area, type and colors, and calls the supplied callback after each
 * change. SetRectangle enables it with an area type and margins, and Disable clears it. GetColors
 * returns the colors and the area only while it is enabled.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Interaction {
  public class SelectionRectangle {
    public static readonly Color4 DefaultMainAreColor=Colors.Blue;
    public static readonly Color4 DefaultAxisAreaColor=Colors.Green;
    public static readonly Color4 DefaultInvalidAreaColor=Colors.Gray;

    public Color4 MainAreColor { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

    public Color4 AxisAreaColor { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

    public Color4 InvalidAreaColor { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

    public const Byte DefaultOpacity=40;
    public Byte Opacity { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }=DefaultOpacity;

    private readonly Action changedEvent_;
    /// <summary>
    /// Null means disabled; the stored area is kept but ignored while this is null.
    /// </summary>
    private AreaType? areaType_;
    private Margins4F area_;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SelectionRectangle(Action changed) {
      MainAreColor=DefaultMainAreColor;
      AxisAreaColor=DefaultAxisAreaColor;
      InvalidAreaColor=DefaultInvalidAreaColor;
      Opacity=DefaultOpacity;
      changedEvent_=changed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetRectangle(AreaType newAreaType,Margins4F newArea) {
      areaType_=newAreaType;
      area_=newArea;
      // Notifies even when the type and area are unchanged.
      changedEvent_();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Disable() {
      // Notifies only if it was enabled, so repeated calls raise nothing.
      if (areaType_!=null) {
        areaType_=null;
        changedEvent_();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public (Color4 AreaColor,Color4 AreaEdgeColor,Margins4F Area)? GetColors() {
      if (areaType_!=null) {
        // Main and Axis each have their own color; any other area type falls back to
        // InvalidAreaColor.
        var areaColor=areaType_.Value switch {
          AreaType.Main => MainAreColor,
          AreaType.Axis => AxisAreaColor,
          _ => InvalidAreaColor
        };
        // The fill combines the base color with Opacity, while the edge uses the base color
        // unchanged.
        return (new Color4(areaColor,Opacity),areaColor,area_);
      }
      return null;
    }
  }
}
