/*
 * Holds the display settings for a two-dimensional Cartesian axes area: grid line visibility,
 * colors and thickness, which horizontal and vertical axes are shown, title offsets, the grid
 * stripe, margins, the border and an optional custom tick calculator. The constructor writes the
 * defaults straight into the backing fields, and after that every change goes through a property
 * setter. Each setter returns early when the new value equals the stored one, and otherwise stores
 * it and raises a change notification through the inherited OnPropertyChanged with the property's
 * name. Listeners therefore see one event per real change, and none for a repeated assignment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes2D
{
    public class CartesianAxes2DSettings : BaseNotifyProperty
    {

        public const float DefaultHorizontalTitleOffset = 28;
        public const float DefaultVerticalTitleOffset = 55;

        public const float DefaultMajorGridLinesThickness = 1;

        /// <summary>
        /// Major and minor grid lines share the same base color and differ only in the second
        /// constructor argument, 150 against 45.
        /// </summary>
        public static readonly Color4 DefaultMajorGridLinesColor = new Color4(Colors.LightGray, 150);
        public static readonly Color4 DefaultMinorGridLinesColor = new Color4(Colors.LightGray, 45);
        public static readonly Margins4F DefaultMargins = new Margins4F(80, 9, 5, 50);

        public const bool DefaultIsBorderVisible = true;

        public static readonly Color4 DefaultGridStripeColor = new Color4(0, 145, 255, 24);

        private Color4 _minorGridLinesColor;
        private bool _isMinorGridLinesVisible;

        private bool _isMajorGridLinesVisible;
        private Color4 _majorGridLinesColor;
        private float _majorGridLinesThickness;

        private HorizontalAxis2DVisibilityFlags _horizontalVisibilityFlags;
        private VerticalAxis2DVisibilityFlags _verticalVisibilityFlags;

        private float _horizontalTitleOffset;
        private float _verticalTitleOffset;

        private bool _isGridStripeVisible;
        private Color4 _gridStripeColor;

        private Margins4F _margins;

        private bool _isBorderVisible;

        /// <summary>
        /// Stays null until a caller assigns a calculator, because the constructor does not set it.
        /// </summary>
        [XmlIgnore]
        private TickCalculatorDelegate _customTickCalculator;

        /// <summary>
        /// Fields are assigned directly instead of through the properties, so building a new
        /// instance raises no PropertyChanged events.
        /// </summary>
        public CartesianAxes2DSettings()
        {
            // _isMinorGridLinesVisible is not assigned here and keeps its default of false, so
            // minor grid lines start hidden while major grid lines start visible.
            _minorGridLinesColor = DefaultMinorGridLinesColor;
            _isMajorGridLinesVisible = true;

            _majorGridLinesColor = DefaultMajorGridLinesColor;
            _majorGridLinesThickness = DefaultMajorGridLinesThickness;


            // By default only the bottom horizontal axis and the left vertical axis are shown.
            _horizontalVisibilityFlags = HorizontalAxis2DVisibilityFlags.Bottom;

            _verticalVisibilityFlags = VerticalAxis2DVisibilityFlags.Left;

            _horizontalTitleOffset = DefaultHorizontalTitleOffset;
            _verticalTitleOffset = DefaultVerticalTitleOffset;

            _isGridStripeVisible = true;
            _gridStripeColor = DefaultGridStripeColor;

            _margins = DefaultMargins;

            _isBorderVisible = DefaultIsBorderVisible;

        }

        [DisplayFormat(DataFormatString = "C2"), DisplayName("Minor Grid Line Color")]
        public Color4 MinorGridLinesColor
        {
            get { return _minorGridLinesColor; }
            set
            {
                // The equality guard keeps a repeated assignment of the same color from raising a
                // notification that would make listeners redraw for nothing.
                if (_minorGridLinesColor == value) return;
                _minorGridLinesColor = value;
                OnPropertyChanged(nameof(MinorGridLinesColor));
            }
        }

        [DisplayName("Minor Grid Line Visible")]
        public bool IsMinorGridLinesVisible
        {
            get { return _isMinorGridLinesVisible; }
            set
            {
                if (_isMinorGridLinesVisible == value) return;
                _isMinorGridLinesVisible = value;
                OnPropertyChanged(nameof(IsMinorGridLinesVisible));
            }
        }

        [DisplayName("Major Grid Line Visible")]
        public bool IsMajorGridLinesVisible
        {
            get { return _isMajorGridLinesVisible; }
            set
            {

                if (_isMajorGridLinesVisible == value) return;
                _isMajorGridLinesVisible = value;
                OnPropertyChanged(nameof(IsMajorGridLinesVisible));
            }
        }
        [DisplayFormat(DataFormatString = "C2"), DisplayName("Major Grid Line Color")]
        public Color4 MajorGridLinesColor
        {
            get
            {
                return _majorGridLinesColor;
            }
            set
            {
                if (_majorGridLinesColor == value)
                    return;
                _majorGridLinesColor = value;
                OnPropertyChanged(nameof(MajorGridLinesColor));
            }
        }

        [DisplayName("Major Grid Line Thickness")]
        public float MajorGridLinesThickness
        {
            get
            {
                return _majorGridLinesThickness;
            }
            set
            {
                // Floats are compared exactly, and any value is stored as given with no clamping,
                // including zero or a negative value.
                if (_majorGridLinesThickness == value)
                    return;
                _majorGridLinesThickness = value;
                OnPropertyChanged(nameof(MajorGridLinesThickness));
            }
        }

        [DisplayName("Horizontal Visibility")]
        public HorizontalAxis2DVisibilityFlags HorizontalVisibilityFlags
        {
            get { return _horizontalVisibilityFlags; }
            set
            {
                // Flag values are compared as a whole combination, so a change to any single flag
                // counts as a change.
                if (_horizontalVisibilityFlags == value) return;
                _horizontalVisibilityFlags = value;
                OnPropertyChanged(nameof(HorizontalVisibilityFlags));
            }
        }

        [DisplayName("Vertical Visibility")]
        public VerticalAxis2DVisibilityFlags VerticalVisibilityFlags
        {
            get { return _verticalVisibilityFlags; }
            set
            {
                if (_verticalVisibilityFlags == value) return;
                _verticalVisibilityFlags = value;
                OnPropertyChanged(nameof(VerticalVisibilityFlags));
            }
        }

        [DisplayName("Horizontal Title Offset")]
        public float HorizontalTitleOffset
        {
            get
            {
                return _horizontalTitleOffset;
            }
            set
            {
                if (_horizontalTitleOffset == value)
                    return;
                _horizontalTitleOffset = value;
                OnPropertyChanged(nameof(HorizontalTitleOffset));
            }
        }

        [DisplayName("Vertical Title Offset")]
        public float VerticalTitleOffset
        {
            get
            {
                return _verticalTitleOffset;
            }
            set
            {
                if (_verticalTitleOffset == value)
                    return;
                _verticalTitleOffset = value;
                OnPropertyChanged(nameof(VerticalTitleOffset));
            }
        }

        [DisplayName("Grid Stripe Visible")]
        public bool IsGridStripeVisible
        {
            get { return _isGridStripeVisible; }
            set
            {
                if (_isGridStripeVisible == value) return;
                _isGridStripeVisible = value;
                OnPropertyChanged(nameof(IsGridStripeVisible));
            }
        }

        [DisplayFormat(DataFormatString = "C2"), DisplayName("Grid Stripe Color")]
        public Color4 GridStripeColor
        {
            get
            {
                return _gridStripeColor;
            }
            set
            {
                if (_gridStripeColor == value)
                    return;
                _gridStripeColor = value;
                OnPropertyChanged(nameof(GridStripeColor));
            }
        }

        public Margins4F Margins
        {
            get { return _margins; }
            set
            {
                // Margins are compared with Equals, so a value with the same content as the stored
                // one raises no notification.
                if (_margins.Equals(value)) return;
                _margins = value;
                OnPropertyChanged(nameof(Margins));
            }
        }

        [DisplayName("Axes Border Visible")]
        public bool IsBorderVisible
        {
            get { return _isBorderVisible; }
            set
            {
                if (_isBorderVisible == value) return;
                _isBorderVisible = value;
                OnPropertyChanged(nameof(IsBorderVisible));
            }
        }

        [XmlIgnore]
        public TickCalculatorDelegate CustomTickCalculator
        {
            get { return _customTickCalculator; }
            set
            {
                // Delegate equality compares the target and the method, so a new delegate that
                // wraps the same method on the same target counts as unchanged and raises no
                // event.
                if (_customTickCalculator == value) return;
                _customTickCalculator = value;
                OnPropertyChanged(nameof(CustomTickCalculator));
            }
        }
    }
}
