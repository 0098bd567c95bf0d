/*
 * Holds the appearance options of a scale bar: whether it shows for orthogonal projection, its
 * size, thickness and offset in pixels, its color, its tick label font and color, and a text
 * postfix. The constructor writes the defaults directly into the fields, and afterwards each
 * setter skips a value equal to the stored one and otherwise stores it and raises the inherited
 * change notification. Postfix has no default and starts as null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes2D
{
    public class ScaleBarOptions : BaseNotifyProperty
    {
        public static readonly Color4 DefaultTickLabelColor = new Color4(51, 153, 255);
        public static readonly FontDescription DefaultTickLabelFont = new FontDescription("Microsoft Sans Serif", 14);
        public static readonly Color4 DefaultColor = Colors.Red;

        private bool _isVisibleForOrthogonalProjection;
        private int _sizeInPixels;
        private FontDescription _tickLabelFont;
        private Color4 _tickLabelColor;
        private int _thickness;
        private Color4 _color;
        private int _offsetInPixels;
        /// <summary>
        /// Not set in the constructor, so it stays null until a caller assigns text.
        /// </summary>
        private string _postfix;

        /// <summary>
        /// These compile-time constants supply the pixel and thickness defaults that the
        /// constructor uses, for example a 200-pixel bar that is 3 pixels thick and offset by 5
        /// pixels.
        /// </summary>
        public const int DefaultSizeInPixels = 200;

        public const int DefaultThickness = 3;

        public const int DefaultOffsetInPixels = 5;

        /// <summary>
        /// Because construction sets fields rather than properties, a new instance raises no change
        /// events.
        /// </summary>
        public ScaleBarOptions()
        {
            _isVisibleForOrthogonalProjection = true;
            _sizeInPixels = DefaultSizeInPixels;
            _tickLabelFont = DefaultTickLabelFont;
            _tickLabelColor = DefaultTickLabelColor;
            _thickness = DefaultThickness;
            _color = DefaultColor;
            _offsetInPixels = DefaultOffsetInPixels;
        }

        [DisplayName("Visible For Orthogonal Projection"), DisplayFormat(DataFormatString = "C2")]
        public bool IsVisibleForOrthogonalProjection
        {
            get
            {
                return _isVisibleForOrthogonalProjection;
            }
            set
            {
                if (_isVisibleForOrthogonalProjection == value)
                    return;
                _isVisibleForOrthogonalProjection = value;

                OnPropertyChanged(nameof(IsVisibleForOrthogonalProjection));
            }
        }

        [DisplayFormat(DataFormatString = "C2"), DisplayName("Scale Bar Size (pixels)")]
        public int SizeInPixels
        {
            get
            {
                return _sizeInPixels;
            }
            set
            {
                // Pixel values are stored as given, with no range check on zero or negative sizes.
                if (_sizeInPixels == value)
                    return;
                _sizeInPixels = value;

                OnPropertyChanged(nameof(SizeInPixels));
            }
        }

        [DisplayFormat(DataFormatString = "C2"), DisplayName("Scale Bar Tick Font")]
        public FontDescription TickLabelFont
        {
            get
            {
                return _tickLabelFont;
            }
            set
            {
                // The font is compared with Equals, so an equal description raises no event.
                if (_tickLabelFont.Equals(value))
                    return;
                _tickLabelFont = value;

                OnPropertyChanged(nameof(TickLabelFont));
            }
        }
        [DisplayFormat(DataFormatString = "C2"), DisplayName("Scale Bar Color")]
        public Color4 TickLabelColor
        {
            get
            {
                return _tickLabelColor;
            }
            set
            {
                // The label color uses Equals here, while Color below uses ==, and both decide
                // whether the stored value changes.
                if (_tickLabelColor.Equals(value))
                    return;
                _tickLabelColor = value;

                OnPropertyChanged(nameof(TickLabelColor));
            }
        }

        [DisplayFormat(DataFormatString = "C2"), DisplayName("Scale Bar Thickness")]
        public int Thickness
        {
            get
            {
                return _thickness;
            }
            set
            {
                if (_thickness == value)
                    return;
                _thickness = value;

                OnPropertyChanged(nameof(Thickness));
            }
        }

        [DisplayFormat(DataFormatString = "C2"), DisplayName("Scale Bar Color (Red, Green, Blue, Alpha)")]
        public Color4 Color
        {
            get
            {
                return _color;
            }
            set
            {
                // Compared with the Color4 == operator, so reassigning the same color raises no
                // notification.
                if (_color == value)
                    return;
                _color = value;

                OnPropertyChanged(nameof(Color));
            }
        }

        [DisplayFormat(DataFormatString = "C2"), DisplayName("Scale Bar Offset (pixels)")]
        public int OffsetInPixels
        {
            get
            {
                return _offsetInPixels;
            }
            set
            {
                if (_offsetInPixels == value)
                    return;
                _offsetInPixels = value;

                OnPropertyChanged(nameof(OffsetInPixels));
            }
        }

        [DisplayName("Scale Bar Postfix")]
        public string Postfix
        {
            get
            {
                return _postfix;
            }
            set
            {
                // String == compares contents, so equal text from another instance raises no
                // event, and assigning null while the value is still null raises none either.
                if (_postfix == value)
                    return;
                _postfix = value;

                OnPropertyChanged(nameof(Postfix));
            }
        }
    }
}
