/*
 * Axis sides numbered from zero: Left 0, Bottom 1, Right 2, Top 3.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace TelteRel.WpfControl.Views
{
    public enum AxisPosition
    {
        Left = 0,
        Bottom,
        Right,
        Top
    }
}
