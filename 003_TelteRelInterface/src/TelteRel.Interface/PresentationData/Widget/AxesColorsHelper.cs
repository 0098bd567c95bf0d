/*
 * Maps axis indices 0, 1 and 2 (X, Y, Z) to a normal color and a lighter highlight color, which
 * handle code swaps in and out on hover.
 */
using System;

using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Widget;

namespace TelteRel.Interface.PresentationData.Widget
{
    /// <summary>
    /// Предоставляет цвета представляющие X,Y и Z оси координат 
    /// </summary>
    public static class AxesColorsHelper
    {
        private static readonly Color4[] axesColors = {Colors.Red, Colors.Green, Colors.Blue};

        private static readonly Color4[] axesHighlighedColors =
        {
            new Color4(255, 185, 185),
            new Color4(150, 200, 0),
            new Color4(185, 236, 255)
        };

        public static Color4[] GetAxesColors()
        {
            // Returns a copy, so a caller can overwrite one entry with a highlight color without
            // changing the shared static table.
            return (Color4[])axesColors.Clone();
        }

        public static Color4 GetAxisColor(Int32 axisIndex)
        {
            // An index outside 0 to 2 throws IndexOutOfRangeException.
            return axesColors[axisIndex];
        }

        public static Color4 GetHighlightedAxisColor(Int32 axisIndex)
        {
            return axesHighlighedColors[axisIndex];
        }
    }
}
