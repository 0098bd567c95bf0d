/*
 * Legend placement options, whose explicit numbering leaves gaps in the underlying values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using TelteRel.Interface;
using TelteRel.Core;
using System.ComponentModel.DataAnnotations;
using TelteRel.WpfControl.Views;

namespace TelteRel.WpfControl
{
    public enum LegendPositions
    {
        LeftTop,
        LeftCenter,
        LeftBottom,

        /// <summary>
        /// Numbering restarts at 8, so RightCenter is 9 and RightBottom is 10.
        /// </summary>
        RightTop = 8,
        RightCenter,
        RightBottom,

        CenterTop = 4,
        CenterBottom = 6,

    }
}
