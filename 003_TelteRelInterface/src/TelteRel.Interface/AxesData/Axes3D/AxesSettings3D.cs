/*
 * Holds the axis configuration for a 3D chart: a visibility flag, cartesian grid settings, a
 * radius axis, two angle axes, three scalable X/Y/Z axes and an optional bounds selector. Each
 * setter first compares with the current value and returns early, so notifications fire only on a
 * real change. The object-valued setters reject null and compare by reference. They raise
 * OnPropertyChanging before the field is replaced and OnPropertyChanged after it. Because the
 * constructor fills every one of these fields and their setters refuse null, their getters never
 * return null; only CustomBoundsSelector can be null.
 */
using System;
using System.Xml.Serialization;
using TelteRel.Interface.Data;
using TelteRel.Interface.AxesData.Common;

namespace TelteRel.Interface.AxesData.Axes3D
{
    /// <summary>
    /// Represents settings of axes for chart with 3D coordinate presentation.
    /// </summary>
    public class AxesSettings3D : BaseNotifyProperty
    {
        /// <summary>
        /// Not set in the constructor, so it stays false and the axes start hidden until IsVisible
        /// is assigned true.
        /// </summary>
        private bool _isVisible;
        private CartesianAxes3DSettings _cartesianSettings;
        private RadiusAxis3D _r;
        private AngleAxis3D _phi;
        private AngleAxis3D _theta;
        private ScallableAxis3D _z;
        private ScallableAxis3D _y;
        private ScallableAxis3D _x;
        /// <summary>
        /// Left null by the constructor, and its setter accepts null, so readers of
        /// CustomBoundsSelector must handle the null case.
        /// </summary>
        private BoundsSelectorDelegate _customBoundsSelector;

        /// <summary>
        /// Gets or sets a value indicating whether axes are visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible == value)
                    return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
        /// <summary>
        /// Gets or sets settings of the cartesian axes.
        /// </summary>
        public CartesianAxes3DSettings CartesianSettings
        {
            get { return _cartesianSettings; }
            set
            {
                // Throws with the property name as the message, which keeps the rule that
                // CartesianSettings is never null.
                if (value == null)
                    throw new NullReferenceException("CartesianSettings");
                // Compares references, not values: assigning a distinct but equal instance still
                // replaces the field and raises both notifications.
                if (ReferenceEquals(_cartesianSettings, value))
                    return;
                // Raised while the field still holds the old instance, so a handler reading the
                // getter here sees the outgoing settings; the later Changed call sees the new
                // ones.
                OnPropertyChanging("CartesianSettings");
                _cartesianSettings = value;
                OnPropertyChanged("CartesianSettings");
            }
        }
        /// <summary>
        /// Gets or sets a radius axis.
        /// </summary>
        public RadiusAxis3D R
        {
            get
            {
                return _r;
            }
            set
            {
                // R, Phi, Theta, X, Y and Z repeat the CartesianSettings pattern: refuse null,
                // skip the same reference, then raise Changing, assign and raise Changed.
                if (value == null)
                    throw new NullReferenceException("R");
                if (ReferenceEquals(_r, value))
                    return;
                OnPropertyChanging("R");
                _r = value;
                OnPropertyChanged("R");
            }
        }
        /// <summary>
        /// Gets or sets a Phi angle axis.
        /// </summary>
        public AngleAxis3D Phi
        {
            get
            {
                return _phi;
            }
            set
            {
                if (value == null)
                    throw new NullReferenceException("Phi");
                if (ReferenceEquals(_phi, value))
                    return;
                OnPropertyChanging("Phi");
                _phi = value;
                OnPropertyChanged("Phi");
            }
        }
        /// <summary>
        /// Gets or sets a Theta angle axis.
        /// </summary>
        public AngleAxis3D Theta
        {
            get
            {
                return _theta;
            }
            set
            {
                // Phi and Theta are separate AngleAxis3D instances, so changing one's tick count
                // or title leaves the other unchanged.
                if (value == null)
                    throw new NullReferenceException("Theta");
                if (ReferenceEquals(_theta, value))
                    return;
                OnPropertyChanging("Theta");
                _theta = value;
                OnPropertyChanged("Theta");
            }

        }
        /// <summary>
        /// Gets or sets a X dimension axis.
        /// </summary>
        public ScallableAxis3D X
        {
            get
            {
                return _x;
            }
            set
            {
                if (value == null)
                    throw new NullReferenceException("X");
                if (ReferenceEquals(_x, value))
                    return;
                OnPropertyChanging("X");
                _x = value;
                OnPropertyChanged("X");
            }
        }
        /// <summary>
        /// Gets or sets a Y dimension axis.
        /// </summary>
        public ScallableAxis3D Y
        {
            get
            {
                return _y;
            }
            set
            {
                if (value == null)
                    throw new NullReferenceException("Y");
                if (ReferenceEquals(_y, value))
                    return;
                OnPropertyChanging("Y");
                _y = value;
                OnPropertyChanged("Y");
            }
        }
        /// <summary>
        /// Gets or sets a Z dimension axis.
        /// </summary>
        public ScallableAxis3D Z
        {
            get
            {
                return _z;
            }
            set
            {
                if (value == null)
                    throw new NullReferenceException("Z");
                if (ReferenceEquals(_z, value))
                    return;
                OnPropertyChanging("Z");
                _z = value;
                OnPropertyChanged("Z");
            }
        }
        /// <summary>
        /// Gets or sets a delegate for custom bounds selection.
        /// </summary>
        public BoundsSelectorDelegate CustomBoundsSelector
        {
            get
            {
                return _customBoundsSelector;
            }
            set
            {
                // Unlike the axis setters, a null delegate is accepted and only PropertyChanged is
                // raised, with no PropertyChanging beforehand.
                if (_customBoundsSelector == value)
                    return;
                _customBoundsSelector = value;
                OnPropertyChanged("CustomBoundsSelector");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxesSettings3D"/> class.
        /// </summary>
        public AxesSettings3D()
        {
            // Fields are assigned directly rather than through the setters, so no change
            // notifications fire while the object is being built.
            _cartesianSettings = new CartesianAxes3DSettings();
            // The R title carries the unit "mm". MaxRadius stays unset here, and the max-radius
            // color keeps the RadiusAxis3D default.
            _r = new RadiusAxis3D
            {
                Title = "R, mm",
                AxisColor = Colors.Black,
            };
            // Both angle axes use 8 ticks instead of the Axis3D default of 5. Their tick labels
            // keep the degree format that the AngleAxis3D constructor assigns.
            _phi = new AngleAxis3D
            {
                Title = "Phi",
                AxisColor = Colors.Black,
                TickCount = 8,
            };
            _theta = new AngleAxis3D
            {
                Title = "Theta",
                AxisColor = Colors.Black,
                TickCount = 8,
            };
            // X, Y and Z get only a title. Their other settings keep the defaults from their own
            // constructor chain.
            _x = new ScallableAxis3D
            {
                Title = "X",
            };
            _y = new ScallableAxis3D
            {
                Title = "Y",
            };
            _z = new ScallableAxis3D
            {
                Title = "Z"
            };
        }
    }
}
