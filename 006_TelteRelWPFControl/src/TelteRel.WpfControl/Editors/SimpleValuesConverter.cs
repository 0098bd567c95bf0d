/*
 * Wraps a pair of string conversion delegates so one object can serve as both a WPF binding
 * converter and a validation rule. Convert formats the source value, ConvertBack parses text, and
 * Validate runs the same parser, turning any exception into a failed result with its message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace TelteRel.WpfControl.Editors {
    public class SimpleValuesConverter : ValidationRule, IValueConverter {
        private readonly Func<object, string> _firstFun;
        private readonly Func<string, object> _secondFun;

        public SimpleValuesConverter(Func<object, string> converToString, Func<string, object> convertFromString) {
            _firstFun = converToString;
            _secondFun = convertFromString;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return _firstFun(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return _secondFun(value.ToString());
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            try {
                // The parsed value is discarded here; only whether parsing throws matters.
                _secondFun(value?.ToString());
                return ValidationResult.ValidResult;
            } catch (Exception ex) {
                return new ValidationResult(false, ex.Message);
            }
        }
    }
}
