/*
 * Extends LineAxis2D with a tick presentation mode, a flag for scientific formatting on
 * logarithmic scales and the format string for logarithmic tick labels. The defaults are Outer,
 * true and "e1". Setters follow the inherited pattern of skipping unchanged values and raising a
 * notification on real changes.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteRel.Interface.AxesData.Axes2D
{
    public class ScallableAxis2D : LineAxis2D
    {
        /// <summary>
        /// This static, non-readonly field is read only by the constructor, so changing it affects
        /// only instances created afterwards.
        /// </summary>
        private static string _defalutTickLabelFormatForLogText = "e1";

        private TickPresentationTypes _tickPresentationType;
        private bool _useScientificFormatForLog;
        /// <summary>
        /// Despite its name, this field holds the current format that TickLabelLogFormat exposes,
        /// not just the default.
        /// </summary>
        private string _defaultTickLabelFormatForLog;

        public ScallableAxis2D()
        {
            _tickPresentationType = TickPresentationTypes.Outer;
            _useScientificFormatForLog = true;
            // "e1" is the standard .NET exponential format with one decimal digit, so 1234.5
            // formatted this way gives "1.2e+003".
            _defaultTickLabelFormatForLog = _defalutTickLabelFormatForLogText;
        }

        public TickPresentationTypes TickPresentationType
        {
            get { return _tickPresentationType; }
            set
            {
                if (_tickPresentationType == value) return;
                _tickPresentationType = value;
                OnPropertyChanged(nameof(TickPresentationType));
            }
        }

        public bool UseScientificFormatForLog
        {
            get { return _useScientificFormatForLog; }
            set
            {
                if (_useScientificFormatForLog == value) return;
                _useScientificFormatForLog = value;
                OnPropertyChanged(nameof(UseScientificFormatForLog));
            }
        }

        public string TickLabelLogFormat
        {
            get { return _defaultTickLabelFormatForLog; }
            set
            {
                // Strings are compared by content, so setting the same format text again raises no
                // event.
                if (_defaultTickLabelFormatForLog == value) return;
                _defaultTickLabelFormatForLog = value;
                OnPropertyChanged(nameof(TickLabelLogFormat));
            }
        }
    }

}
