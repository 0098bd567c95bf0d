using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace TelteRel.Interface.AxesData.Axes3D
{
    [SuppressMessage("ReSharper", "ClassWithVirtualMembersNeverInherited.Global")]
    public class ScallableAxis3D : LineAxis3D
    {
        /// <summary>
        /// This is set once in the static constructor, before any instance constructor reads it.
        /// </summary>
        private static readonly string DefaultTickLabelLogFormat;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private bool _useScientificFormatForLog;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private string _tickLabelLogFormat;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private int _axisLabelsPixelOffset;

        /// <summary>
        ///     <para>Use scientific format for axis range (for logarithm axes).</para>
        ///     <para>Логическое значение, определяющее формат меток на осях при использовании логарифмической шкалы.</para>
        /// </summary>
        public bool UseScientificFormatForLog
        {
            get => _useScientificFormatForLog;
            set
            {
                if (_useScientificFormatForLog == value)
                    return;

                _useScientificFormatForLog = value;
                OnPropertyChanged(nameof(UseScientificFormatForLog));
            }
        }

        /// <summary>
        ///     <para>Format for axis ticks (for logarithm axes).</para>
        ///     <para>Формат меток на осях при использовании логарифмической шкалы.</para>
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
        [Required]
        public string TickLabelLogFormat
        {
            get => _tickLabelLogFormat;
            set
            {
                // String == compares contents, so an equal string from another instance raises
                // nothing. This setter does not enforce [Required]; null is stored and notified
                // like any other value.
                if (_tickLabelLogFormat == value)
                    return;

                _tickLabelLogFormat = value;
                OnPropertyChanged(nameof(TickLabelLogFormat));
            }
        }

        /// <summary>
        ///     <para>Axis labels additional indent from axis in pixels.</para>
        ///     <para>Дополнительный отступ меток осей от самой оси в пикселах экрана.</para>
        /// </summary>
        public int AxisLabelsPixelOffset
        {
            get => _axisLabelsPixelOffset;
            set
            {
                if (_axisLabelsPixelOffset == value)
                    return;

                _axisLabelsPixelOffset = value;
                OnPropertyChanged(nameof(AxisLabelsPixelOffset));
            }
        }

        /// <summary>
        /// Log-scale labels default to scientific notation with the "E1" format. Axis labels are
        /// pushed 3 screen pixels further from the axis.
        /// </summary>
        public ScallableAxis3D()
        {
            _useScientificFormatForLog = true;
            _tickLabelLogFormat = DefaultTickLabelLogFormat;
            _axisLabelsPixelOffset = 3;
        }

        static ScallableAxis3D()
        {
            // "E1" keeps one digit after the point in scientific notation. For example, 1234
            // becomes "1.2E+003" under the invariant culture.
            DefaultTickLabelLogFormat = "E1";
        }
    }
}
