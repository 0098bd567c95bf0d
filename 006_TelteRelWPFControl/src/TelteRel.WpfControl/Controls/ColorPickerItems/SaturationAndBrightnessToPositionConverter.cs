/*
 * Doubles an integer saturation or brightness value to give a coordinate, and as a markup
 * extension it can be written inline in XAML bindings; conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace TelteRel.WpfControl.Controls.ColorPickerItems
{
    /// <summary>
    /// 彩度と明度を座標位置に変換する
    /// </summary>
    public class SaturationAndBrightnessToPositionConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each use in markup gets a fresh converter instance.
            return new SaturationAndBrightnessToPositionConverter();
        }

        // ソース側からターゲット側への変換
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The boxed value must be exactly an int or unboxing throws; for example, 50 becomes
            // 100.0 as a double.
            return (int)value * 2d;
        }

        // ターゲット側からソース側への変換
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A position cannot be turned back into a value, so two-way bindings fail here.
            throw new NotSupportedException();
        }
    }
}
