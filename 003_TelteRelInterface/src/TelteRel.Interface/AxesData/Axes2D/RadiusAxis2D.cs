/*
 * Adds an optional maximum radius, which is unset by default, and its color, which defaults to
 * green, to a line axis. Both setters use the inherited pattern of skipping unchanged values and
 * notifying on real changes.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes2D
{
    public class RadiusAxis2D : LineAxis2D
    {
        private static readonly Color4 _defaultMaxRadiusColor = Colors.Green;

        /// <summary>
        /// Null means no maximum radius has been set, and the constructor leaves it null.
        /// </summary>
        private float? _maxRadius;
        private Color4 _maxRadiusColor;

        public RadiusAxis2D()
        {
            _maxRadiusColor = _defaultMaxRadiusColor;
        }

        [DisplayName("Max Radius")]
        public float? MaxRadius
        {
            get { return _maxRadius; }
            set
            {
                // For nullable floats, == is true when both sides are null, so null to null raises
                // no event, while null to 5 or 5 to null does.
                if (_maxRadius == value) return;
                _maxRadius = value;
                OnPropertyChanged(nameof(MaxRadius));
            }
        }

        [DisplayName("Max Radius Color")]
        public Color4 MaxRadiusColor
        {
            get { return _maxRadiusColor; }
            set
            {
                if (_maxRadiusColor == value) return;
                _maxRadiusColor = value;
                OnPropertyChanged(nameof(MaxRadiusColor));
            }
        }
    }
}
