/*
 * Declares a lookless control for one legend entry, holding the WpfLegendItem it shows, whether
 * its separator is visible and an Orientation as dependency properties, with its default style
 * keyed to its own type. It does nothing beyond storing these values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using TemplatePartNames;

namespace TelteRel.WpfControl.Legend
{
    [DesignTimeVisible(false)]
    public class LegendItemControl : Control
    {
        public static readonly DependencyProperty LegendItemProperty;
        public static readonly DependencyProperty IsSeparatorVisibleProperty;
        public static readonly DependencyProperty OrientationProperty;

        static LegendItemControl()
        {
            // The defaults are no item, separator visible and Horizontal orientation, unlike
            // LegendControl's Vertical default; names come from PartNameLookup.
            LegendItemProperty = DependencyProperty.Register(PartNameLookup.GetName(7214), typeof(WpfLegendItem), typeof(LegendItemControl), new PropertyMetadata(null));
            IsSeparatorVisibleProperty = DependencyProperty.Register(PartNameLookup.GetName(7238), typeof(bool), typeof(LegendItemControl), new PropertyMetadata(true));
            // This uses the same lookup id as LegendControl's Orientation; WPF requires property
            // names to be unique only per owner type, so both registrations coexist.
            OrientationProperty = DependencyProperty.Register(PartNameLookup.GetName(2622), typeof(Orientation), typeof(LegendItemControl), new PropertyMetadata(Orientation.Horizontal));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LegendItemControl), new FrameworkPropertyMetadata(typeof(LegendItemControl)));
        }

        public WpfLegendItem LegendItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (WpfLegendItem)GetValue(LegendItemProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LegendItemProperty, value); }
        }

        public bool IsSeparatorVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsSeparatorVisibleProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(IsSeparatorVisibleProperty, value); }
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
