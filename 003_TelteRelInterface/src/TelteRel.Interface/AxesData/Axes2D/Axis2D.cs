using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes2D
{
    /// <summary>
    /// Base settings for 2D axes. Every setter notifies only when the stored value actually
    /// changes.
    /// </summary>
    [SuppressMessage("ReSharper", "ClassWithVirtualMembersNeverInherited.Global")]
    public class Axis2D : AxisBase
    {
        public static readonly Color4 DefaultMajorTickColor;
        public const float DefaultMajorTickSize = 10F;
        public static readonly Color4 DefaultMinorTickColor;
        public const float DefaultMinorTickSize = 5F;
        /// <summary>
        /// This is used only when a subclass or caller sets nothing else. AxesSettings2D sets 50
        /// for Phi and Theta.
        /// </summary>
        public const int DefaultDesiredUnitsPerTick = 100;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private int _desiredUnitsPerTick;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private float _majorTickThickness;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private float _majorTickSize;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private Color4 _majorTickColor;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private float _minorTickThickness;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private float _minorTickSize;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private Color4 _minorTickColor;

        /// <summary>
        ///     <para>Desired quantity of color units, represented by one tick.</para>
        ///     <para>Требуемое количество единиц данных, содержащихся в одном интервале между тиками шкалы.</para>
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
        [Required]
        public int DesiredUnitsPerTick
        {
            get => _desiredUnitsPerTick;
            set
            {
                if (_desiredUnitsPerTick == value)
                    return;

                _desiredUnitsPerTick = value;
                OnPropertyChanged(nameof(DesiredUnitsPerTick));
            }
        }

        /// <summary>
        ///     <para>Gets or sets the thickness of axed major ticks.</para>
        ///     <para>Получает или задаёт толщину главных делений на осях.</para>
        /// </summary>
        public float MajorTickThickness
        {
            get => _majorTickThickness;
            set
            {
                // Float comparison is exact. Assigning NaN notifies on every set, because NaN
                // never equals itself.
                if (_majorTickThickness == value)
                    return;

                _majorTickThickness = value;
                OnPropertyChanged(nameof(MajorTickThickness));
            }
        }

        /// <summary>
        ///     <para>Gets or sets the size of axed major ticks.</para>
        ///     <para>Получает или задаёт длину главных делений на осях.</para>
        /// </summary>
        public float MajorTickSize
        {
            get => _majorTickSize;
            set
            {
                if (_majorTickSize == value)
                    return;

                _majorTickSize = value;
                OnPropertyChanged(nameof(MajorTickSize));
            }
        }

        /// <summary>
        ///     <para>Gets or sets the color of axed major ticks.</para>
        ///     <para>Получает или задаёт цвет главных делений на осях.</para>
        /// </summary>
        public Color4 MajorTickColor
        {
            get => _majorTickColor;
            set
            {
                if (_majorTickColor == value)
                    return;

                _majorTickColor = value;
                OnPropertyChanged(nameof(MajorTickColor));
            }
        }

        /// <summary>
        ///     <para>Gets or sets the thickness of axed minor ticks.</para>
        ///     <para>Получает или задаёт толщину второстепенных делений на осях.</para>
        /// </summary>
        public float MinorTickThickness
        {
            get => _minorTickThickness;
            set
            {
                if (_minorTickThickness == value)
                    return;

                _minorTickThickness = value;
                OnPropertyChanged(nameof(MinorTickThickness));
            }
        }

        /// <summary>
        ///     <para>Gets or sets the size of axed minor ticks.</para>
        ///     <para>Получает или задаёт длину второстепенных делений на осях.</para>
        /// </summary>
        public float MinorTickSize
        {
            get => _minorTickSize;
            set
            {
                if (_minorTickSize == value)
                    return;

                _minorTickSize = value;
                OnPropertyChanged(nameof(MinorTickSize));
            }
        }

        /// <summary>
        ///     <para>Gets or sets the color of axed minor ticks.</para>
        ///     <para>Получает или задаёт цвет второстепенных делений на осях.</para>
        /// </summary>
        public Color4 MinorTickColor
        {
            get => _minorTickColor;
            set
            {
                if (_minorTickColor == value)
                    return;

                _minorTickColor = value;
                OnPropertyChanged(nameof(MinorTickColor));
            }
        }

        /// <summary>
        /// Tick defaults: major ticks are 10 long and minor ticks 5, so a minor tick is half a
        /// major one. Both are 1 thick.
        /// </summary>
        public Axis2D()
        {
            _desiredUnitsPerTick = DefaultDesiredUnitsPerTick;

            _majorTickThickness = 1F;
            _majorTickSize = DefaultMajorTickSize;
            _majorTickColor = DefaultMajorTickColor;

            _minorTickThickness = 1F;
            _minorTickSize = DefaultMinorTickSize;
            _minorTickColor = DefaultMinorTickColor;
        }

        /// <summary>
        /// This runs before the first Axis2D instance is built, so the constructor never copies an
        /// unset default color. Major and minor ticks both start black.
        /// </summary>
        static Axis2D()
        {
            DefaultMajorTickColor = Colors.Black;
            DefaultMinorTickColor = Colors.Black;
        }
    }
}
