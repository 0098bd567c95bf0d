using System.Xml.Serialization;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes3D
{
    /// <summary>
    /// Represents settings of cartesian axes visual representation.
    /// </summary>
    public class CartesianAxes3DSettings : BaseNotifyProperty
    {
        /// <summary>
        /// Default thickness of major grid lines.
        /// </summary>
        public const float DefaultMajorGridLinesThickness = 1f;
        /// <summary>
        /// Default major grid lines color.
        /// </summary>
        public static readonly Color4 DefaultMajorGridLinesColor = new Color4(Colors.LightGray, 150);
        /// <summary>
        /// Default minor grid lines color.
        /// </summary>
        public static readonly Color4 DefaultMinorGridLinesColor = new Color4(Colors.LightGray, 75);
        /// <summary>
        /// The minor visibility flag is never set in the constructor, so minor grid lines start
        /// hidden while major ones start visible.
        /// </summary>
        private bool _isMajorGridLinesVisible;
        private Color4 _majorGridLinesColor;
        private bool _isMinorGridLinesVisible;
        private Color4 _minorGridLinesColor;
        private float _majorGridLinesThickness;

        /// <summary>
        /// Gets or sets a value indicating whether major grid lines are visible.
        /// </summary>
        public bool IsMajorGridLinesVisible
        {
            get { return _isMajorGridLinesVisible; }
            set
            {
                if (_isMajorGridLinesVisible == value)
                    return;
                _isMajorGridLinesVisible = value;
                OnPropertyChanged("IsMajorGridLinesVisible");
            }
        }
        /// <summary>
        /// Gets or sets major grid lines color.
        /// </summary>
        public Color4 MajorGridLinesColor
        {
            get { return _majorGridLinesColor; }
            set
            {
                if (_majorGridLinesColor == value)
                    return;
                _majorGridLinesColor = value;
                OnPropertyChanged("MajorGridLinesColor");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether minor grid lines are visible.
        /// </summary>
        public bool IsMinorGridLinesVisible
        {
            get { return _isMinorGridLinesVisible; }
            set
            {
                if (_isMinorGridLinesVisible == value)
                    return;
                _isMinorGridLinesVisible = value;
                OnPropertyChanged("IsMinorGridLinesVisible");
            }
        }
        /// <summary>
        /// Gets or sets minor grid lines color.
        /// </summary>
        public Color4 MinorGridLinesColor
        {
            get { return _minorGridLinesColor; }
            set
            {
                if (_minorGridLinesColor == value)
                    return;
                _minorGridLinesColor = value;
                OnPropertyChanged("MinorGridLinesColor");
            }
        }
        /// <summary>
        /// Gets or sets thickness of major grid lines.
        /// </summary>
        public float MajorGridLinesThickness
        {
            get { return _majorGridLinesThickness; }
            set
            {
                // This is an exact float comparison: any tiny difference notifies. NaN never
                // equals itself, so assigning NaN notifies every time.
                if (_majorGridLinesThickness == value)
                    return;
                _majorGridLinesThickness = value;
                OnPropertyChanged("MajorGridLinesThickness");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CartesianAxes3DSettings"/> class.
        /// </summary>
        public CartesianAxes3DSettings()
        {
            // Fields are written directly, so construction raises no notifications.
            _isMajorGridLinesVisible = true;
            _majorGridLinesColor = DefaultMajorGridLinesColor;
            _minorGridLinesColor = DefaultMinorGridLinesColor;
            // Thickness has no range check, here or in the setter, so zero and negative values are
            // stored as given.
            _majorGridLinesThickness = DefaultMajorGridLinesThickness;
        }
    }
}
