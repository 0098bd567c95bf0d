using System;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Common
{
    /// <summary>
    /// Represents common axis part of axes.
    /// </summary>
    public class AxisBase : BaseNotifyProperty
    {
        /// <summary>
        /// Default line color of axis for cartesian axes.
        /// </summary>
        public static readonly Color4 DefaultAxisColor = Colors.Black;
        /// <summary>
        /// Default color of Tick labels.
        /// </summary>
        public static readonly Color4 DefaultTickLabelColor = new Color4(64, 64, 64);
        /// <summary>
        /// Default font of Tick labels.
        /// </summary>
        public static readonly FontDescription DefaultTickLabelFont = FontDescription.GetSystemFont();
        /// <summary>
        /// Default title color of axis.
        /// </summary>
        public static readonly Color4 DefaultTitleLabelColor = new Color4(70, 108, 128);
        /// <summary>
        /// Default title font of axis for cartesian axes.
        /// </summary>
        public static readonly FontDescription DefaultTitleLabelFont = new FontDescription(FontDescription.GetSystemFont().FontFamily, FontDescription.GetSystemFont().Size + 2, FontDescription.GetSystemFont().IsBold);
        /// <summary>
        /// Default title of axis.
        /// </summary>
        private static readonly string _defaultTitle = "title";

        /// <summary>
        /// Empty by default. AngleAxis3D replaces it in its constructor.
        /// </summary>
        private static readonly string _defaultTickLabelFormat = "";
        private Color4 _axisColor;
        private float _axisThickness;
        private string _title;
        private FontDescription _tickLabelFont;
        private string _tickLabelFormat;
        private Color4 _tickLabelColor;
        private FontDescription _titleLabelFont;
        private Color4 _titleLabelColor;

        /// <summary>
        /// Gets or sets the line color of axis for cartesian axes.
        /// </summary>
        public Color4 AxisColor
        {
            get { return _axisColor; }
            set
            {
                if (_axisColor == value)
                    return;
                _axisColor = value;
                OnPropertyChanged("AxisColor");
            }
        }
        /// <summary>
        /// Gets or sets the axis line thickness of axis for cartesian axes.
        /// </summary>
        public float AxisThickness
        {
            get { return _axisThickness; }
            set
            {
                // This is an exact float comparison. NaN never equals itself, so assigning it
                // always notifies.
                if (_axisThickness == value)
                    return;
                _axisThickness = value;
                OnPropertyChanged("AxisThickness");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating axis title.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // String equality compares contents ordinally. Null is stored like any other
                // value.
                if (_title == value)
                    return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// Gets or sets the font of Tick labels.
        /// </summary>
        public FontDescription TickLabelFont
        {
            get { return _tickLabelFont; }
            set
            {
                // Equals is called on the stored font, so that field must hold a font before any
                // assignment. The constructor seeds it from DefaultTickLabelFont.
                if (_tickLabelFont.Equals(value))
                    return;
                _tickLabelFont = value;
                OnPropertyChanged("TickLabelFont");
            }
        }
        /// <summary>
        /// Gets or sets format string of Tick labels.
        /// </summary>
        public string TickLabelFormat
        {
            get { return _tickLabelFormat; }
            set
            {
                if (_tickLabelFormat == value)
                    return;
                _tickLabelFormat = value;
                OnPropertyChanged("TickLabelFormat");
            }
        }
        /// <summary>
        /// Gets or sets the color of Tick labels.
        /// </summary>
        public Color4 TickLabelColor
        {
            get { return _tickLabelColor; }
            set
            {
                if (_tickLabelColor == value)
                    return;
                _tickLabelColor = value;
                OnPropertyChanged("TickLabelColor");
            }
        }
        /// <summary>
        /// Gets or sets the title font of cartesian axis.
        /// </summary>
        public FontDescription TitleLabelFont
        {
            get { return _titleLabelFont; }
            set
            {
                // The same precondition as TickLabelFont applies here. The constructor seeds this
                // field from DefaultTitleLabelFont.
                if (_titleLabelFont.Equals(value))
                    return;
                _titleLabelFont = value;
                OnPropertyChanged("TitleLabelFont");
            }
        }
        /// <summary>
        /// Gets or sets the title color of cartesian axis.
        /// </summary>
        public Color4 TitleLabelColor
        {
            get { return _titleLabelColor; }
            set
            {
                if (_titleLabelColor == value)
                    return;
                _titleLabelColor = value;
                OnPropertyChanged("TitleLabelColor");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisBase"/> class.
        /// </summary>
        public AxisBase()
        {
            // Fields are written directly, so construction raises no notifications. Derived
            // constructors then overwrite some of these through setters, which can notify.
            _axisColor = DefaultAxisColor;
            // Thickness defaults to 1, and no range is enforced on later values.
            _axisThickness = 1f;
            // The placeholder title is replaced by AxesSettings3D for every axis it creates.
            _title = _defaultTitle;
            _tickLabelFont = DefaultTickLabelFont;
            _tickLabelFormat = _defaultTickLabelFormat;
            _tickLabelColor = DefaultTickLabelColor;
            _titleLabelFont = DefaultTitleLabelFont;
            _titleLabelColor = DefaultTitleLabelColor;
        }
    }
}
