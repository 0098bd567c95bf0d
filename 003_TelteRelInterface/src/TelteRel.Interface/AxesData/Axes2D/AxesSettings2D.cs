using System.Diagnostics.CodeAnalysis;

using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes2D
{
    /// <summary>
    /// Every axis property is non-null from construction on: the constructor fills all seven
    /// fields, and every setter throws on null.
    /// </summary>
    [SuppressMessage("ReSharper", "ClassWithVirtualMembersNeverInherited.Global")]
    public class AxesSettings2D : BaseNotifyProperty
    {
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private CartesianAxes2DSettings _cartesianSettings;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private RadiusAxis2D _r;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private AngleAxis2D _phi;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private AngleAxis2D _theta;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private ScallableAxis2D _x;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private ScallableAxis2D _y;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private ScallableAxis2D _z;

        /// <summary>
        ///     <para>Specifies cartesian axes settings.</para>
        ///     <para>Задаёт настройки осей в декартовых координатах.</para>
        /// </summary>
        public CartesianAxes2DSettings CartesianSettings
        {
            get => _cartesianSettings;
            set
            {
                // Null is rejected with NullReferenceException, whose message is the property
                // name. It is thrown before any notification, so the current axis and its
                // listeners stay as they were.
                if (value == null)
                    throw new System.NullReferenceException(nameof(CartesianSettings));
                // The check is by reference, not by contents. Assigning the same instance is
                // silent. A different instance with identical settings still replaces the field
                // and raises both events.
                if (ReferenceEquals(_cartesianSettings, value))
                    return;

                // The order is fixed. Changing is raised while the getter still returns the old
                // object, then the field is swapped, then Changed is raised with the new one. A
                // listener can detach from the old axis in the first event and attach to the new
                // one in the second.
                OnPropertyChanging(nameof(CartesianSettings));
                _cartesianSettings = value;
                OnPropertyChanged(nameof(CartesianSettings));
            }
        }

        /// <summary>
        ///     <para>Specifies settings of "R" axis for polar coordinates view.</para>
        ///     <para>Задаёт оси "R" для вида полярных координат.</para>
        /// </summary>
        public RadiusAxis2D R
        {
            get => _r;
            set
            {
                if (value == null)
                    throw new System.NullReferenceException(nameof(R));
                if (ReferenceEquals(_r, value))
                    return;

                OnPropertyChanging(nameof(R));
                _r = value;
                OnPropertyChanged(nameof(R));
            }
        }

        /// <summary>
        ///     <para>Specifies settings of "Phi" axis for polar coordinates view.</para>
        ///     <para>Задаёт оси "Phi" для вида полярных координат.</para>
        /// </summary>
        public AngleAxis2D Phi
        {
            get => _phi;
            set
            {
                if (value == null)
                    throw new System.NullReferenceException(nameof(Phi));
                if (ReferenceEquals(_phi, value))
                    return;

                OnPropertyChanging(nameof(Phi));
                _phi = value;
                OnPropertyChanged(nameof(Phi));
            }
        }

        /// <summary>
        ///     <para>Specifies settings of "Theta" axis for polar coordinates view.</para>
        ///     <para>Задаёт оси "Theta" для вида полярных координат.</para>
        /// </summary>
        public AngleAxis2D Theta
        {
            get => _theta;
            set
            {
                if (value == null)
                    throw new System.NullReferenceException(nameof(Theta));
                if (ReferenceEquals(_theta, value))
                    return;

                OnPropertyChanging(nameof(Theta));
                _theta = value;
                OnPropertyChanged(nameof(Theta));
            }
        }

        /// <summary>
        ///     <para>Specifies settings of "X" axis for spherical coordinates view.</para>
        ///     <para>Задаёт оси "X" для вида сферических координат.</para>
        /// </summary>
        public ScallableAxis2D X
        {
            get => _x;
            set
            {
                if (value == null)
                    throw new System.NullReferenceException(nameof(X));
                if (ReferenceEquals(_x, value))
                    return;

                OnPropertyChanging(nameof(X));
                _x = value;
                OnPropertyChanged(nameof(X));
            }
        }

        /// <summary>
        ///     <para>Specifies settings of "Y" axis for spherical coordinates view.</para>
        ///     <para>Задаёт оси "Y" для вида сферических координат.</para>
        /// </summary>
        public ScallableAxis2D Y
        {
            get => _y;
            set
            {
                if (value == null)
                    throw new System.NullReferenceException(nameof(Y));
                if (ReferenceEquals(_y, value))
                    return;

                OnPropertyChanging(nameof(Y));
                _y = value;
                OnPropertyChanged(nameof(Y));
            }
        }

        /// <summary>
        ///     <para>Specifies settings of "Z" axis for spherical coordinates view.</para>
        ///     <para>Задаёт оси "Z" для вида сферических координат.</para>
        /// </summary>
        public ScallableAxis2D Z
        {
            get => _z;
            set
            {
                if (value == null)
                    throw new System.NullReferenceException(nameof(Z));
                if (ReferenceEquals(_z, value))
                    return;

                OnPropertyChanging(nameof(Z));
                _z = value;
                OnPropertyChanged(nameof(Z));
            }
        }

        /// <summary>
        /// Phi and Theta are separate instances, so editing one never alters the other. Both use 50
        /// units per tick instead of the Axis2D default of 100. R, Phi and Theta are all drawn
        /// black with thickness 1.
        /// </summary>
        public AxesSettings2D()
        {
            _cartesianSettings = new CartesianAxes2DSettings();
            _r = new RadiusAxis2D
            {
                Title = "R",
                AxisColor = Colors.Black,
                AxisThickness = 1F,
            };
            _phi = new AngleAxis2D
            {
                Title = "Phi",
                AxisColor = Colors.Black,
                AxisThickness = 1F,
                DesiredUnitsPerTick = 50,
            };
            _theta = new AngleAxis2D
            {
                Title = "Theta",
                AxisColor = Colors.Black,
                AxisThickness = 1F,
                DesiredUnitsPerTick = 50,
            };
            // X, Y and Z set only a title; everything else keeps the ScallableAxis2D constructor
            // defaults.
            _x = new ScallableAxis2D {Title = "X"};
            _y = new ScallableAxis2D {Title = "Y"};
            _z = new ScallableAxis2D {Title = "Z"};
        }
    }
}
