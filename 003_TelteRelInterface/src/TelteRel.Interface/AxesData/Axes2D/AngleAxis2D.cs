using System.Diagnostics.CodeAnalysis;

using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes2D
{
    [SuppressMessage("ReSharper", "ClassWithVirtualMembersNeverInherited.Global")]
    public class AngleAxis2D : Axis2D
    {
        private static readonly Color4 DefaultMinorGridLinesColor;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private Color4 _minorGridLinesColor;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private float _minorGridLinesThickness;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private bool _isMinorGridLinesVisible;

        /// <summary>
        ///     <para>Color (R, G, B, A) of minor grid lines.</para>
        ///     <para>Цвет (R, G, B, A) второстепенных линий сетки осей.</para>
        /// </summary>
        public Color4 MinorGridLinesColor
        {
            get => _minorGridLinesColor;
            set
            {
                // An equal value returns early, so no change notification is raised.
                if (_minorGridLinesColor == value)
                    return;

                _minorGridLinesColor = value;
                OnPropertyChanged(nameof(MinorGridLinesColor));
            }
        }

        /// <summary>
        ///     <para>Thickness of axed minor grid lines.</para>
        ///     <para>Толщина второстепенных линий сетки осей.</para>
        /// </summary>
        public float MinorGridLinesThickness
        {
            get => _minorGridLinesThickness;
            set
            {
                // Float equality is exact: 1F and 0.99999994F count as different and notify. NaN
                // never equals itself, so assigning NaN again notifies every time.
                if (_minorGridLinesThickness == value)
                    return;

                _minorGridLinesThickness = value;
                OnPropertyChanged(nameof(MinorGridLinesThickness));
            }
        }

        /// <summary>
        ///     <para>Determinates, is minor grid lines visible.</para>
        ///     <para>Определяет, видимы ли второстепенные линии сетки.</para>
        /// </summary>
        public bool IsMinorGridLinesVisible
        {
            get => _isMinorGridLinesVisible;
            set
            {
                if (_isMinorGridLinesVisible == value)
                    return;

                _isMinorGridLinesVisible = value;
                OnPropertyChanged(nameof(IsMinorGridLinesVisible));
            }
        }

        /// <summary>
        /// Angle-axis defaults: minor grid lines hidden (bool default), thickness 1, and
        /// whole-number tick labels. "N0" formats 1234.6 as "1,235" under the invariant culture.
        /// </summary>
        public AngleAxis2D()
        {
            _minorGridLinesColor = DefaultMinorGridLinesColor;
            _minorGridLinesThickness = 1F;
            TickLabelFormat = "N0";
        }

        static AngleAxis2D()
        {
            DefaultMinorGridLinesColor = new Color4(Colors.LightGray, 150);
        }
    }
}
