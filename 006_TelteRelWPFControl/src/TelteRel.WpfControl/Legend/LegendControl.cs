/*
 * Declares the legend as a lookless control that holds an owning ChartControl and an Orientation
 * as dependency properties. Its default style key is its own type, so the theme style for
 * LegendControl is applied. It has no layout or behavior of its own.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using TemplatePartNames;

namespace TelteRel.WpfControl.Legend
{
    [DesignTimeVisible(false)]
    public class LegendControl : Control
    {
        public static readonly DependencyProperty OwnerProperty;
        public static readonly DependencyProperty OrientationProperty;

        static LegendControl()
        {
            // Owner defaults to null and Orientation to Vertical; both registered names come from
            // PartNameLookup.
            OwnerProperty = DependencyProperty.Register(PartNameLookup.GetName(7200), typeof(ChartControl), typeof(LegendControl), new PropertyMetadata(null));
            OrientationProperty = DependencyProperty.Register(PartNameLookup.GetName(2622), typeof(Orientation), typeof(LegendControl), new PropertyMetadata(Orientation.Vertical));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LegendControl), new FrameworkPropertyMetadata(typeof(LegendControl)));
        }

        public ChartControl Owner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (ChartControl)GetValue(OwnerProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(OwnerProperty, value); }
        }

        public Orientation Orientation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Orientation)GetValue(OrientationProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(OrientationProperty, value); }
        }
    }
}
