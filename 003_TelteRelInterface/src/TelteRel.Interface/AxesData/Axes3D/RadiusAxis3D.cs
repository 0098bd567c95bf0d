using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes3D
{
    /// <summary>
    /// Represents axis for radial space coordinates.
    /// </summary>
    public class RadiusAxis3D : LineAxis3D
    {
        private static readonly Color4 _defaultMaxRadiusColor = Colors.Green;
        /// <summary>
        /// Starts as null until a maximum radius is assigned.
        /// </summary>
        private float? _maxRadius;
        private Color4 _maxRadiusColor;

        /// <summary>
        /// Gets or sets maximum radius.
        /// </summary>
        public float? MaxRadius
        {
            get { return _maxRadius; }
            set
            {
                // Nullable equality treats null to null as unchanged. Moving from null to a value,
                // or back to null, notifies.
                if (_maxRadius == value)
                    return;
                _maxRadius = value;
                OnPropertyChanged("MaxRadius");
            }
        }
        /// <summary>
        /// Gets or sets maximum radius label color.
        /// </summary>
        public Color4 MaxRadiusColor
        {
            get { return _maxRadiusColor; }
            set
            {
                if (_maxRadiusColor == value)
                    return;
                _maxRadiusColor = value;
                OnPropertyChanged("MaxRadiusColor");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadiusAxis3D"/> class.
        /// </summary>
        public RadiusAxis3D() : base()
        {
            // Each radius axis starts with the green default colour.
            _maxRadiusColor = _defaultMaxRadiusColor;
        }
    }
}
