/*
 * Describes a tube between two points whose mesh and placement come from TubeMeshFactory and are
 * kept apart. Ratio, Resolution, Color1 and Color2 feed GetMesh, so their setters raise
 * MeshChanged. Radius, Point1 and Point2 feed only GetGeometryTransforms, so their setters raise
 * MeshTransformChanged instead, and a listener can move or resize the tube without rebuilding its
 * mesh. Each setter returns early when the value is equal, so no event or notification fires.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
    public class Link : MultiColorPrimitive
    {
        private float _radius;
        private float _ratio;
        private int _resolution;
        private Vector3F _point1;
        private Vector3F _point2;
        private Color4 _color1;
        private Color4 _color2;

        /// <summary>
        /// Radius of the tube.
        /// </summary>
        public float Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                if (_radius == value)
                {
                    return;
                }
                _radius = value;
                // Radius is used only in the transform, not in the mesh, so it raises the
                // transform event rather than MeshChanged.
                OnMeshTransformChanged();
                OnPropertyChanged(nameof(Radius));
            }
        }

        /// <summary>
        /// Ratio of the tube, should be between 0 and 1.
        /// </summary>
        public float Ratio
        {
            get
            {
                return _ratio;
            }

            set
            {
                // The range is exclusive: 0.5 is accepted, while 0 and 1 themselves throw. The
                // check runs before the equality test, so an out-of-range value never reaches the
                // field.
                if ((value <= 0.0) || (value >= 1.0))
                {
                    throw new System.ArgumentOutOfRangeException(nameof(Ratio), "Value is out of range, should be between 0 and 1");
                }
                if (_ratio == value)
                {
                    return;
                }
                _ratio = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(Ratio));
            }
        }

        /// <summary>
        /// Number of side surface approximations.
        /// </summary>
        public int Resolution
        {
            get
            {
                return _resolution;
            }
            set
            {
                if (_resolution == value)
                {
                    return;
                }
                _resolution = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(Resolution));
            }
        }

        public Vector3F Point1
        {
            get
            {
                return _point1;
            }
            set
            {
                if (_point1 == value)
                {
                    return;
                }
                _point1 = value;
                OnMeshTransformChanged();
                OnPropertyChanged(nameof(Point1));
            }
        }

        public Vector3F Point2
        {
            get
            {
                return _point2;
            }
            set
            {
                if (_point2 == value)
                {
                    return;
                }
                _point2 = value;
                OnMeshTransformChanged();
                OnPropertyChanged(nameof(Point2));
            }
        }

        public Color4 Color1 { get => _color1;
            set
            {
                if (_color1 == value)
                {
                    return;
                }
                _color1 = value;
                // Both colors are passed to the mesh factory, so changing either color means the
                // mesh must be rebuilt.
                OnMeshChanged();
                OnPropertyChanged(nameof(Color1));
            }
        }

        public Color4 Color2 { get => _color2;
            set
            {
                if (_color2 == value)
                {
                    return;
                }
                _color2 = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(Color2));
            }
        }

        /// <inheritdoc/>
        public override ColoredMesh GetMesh()
        {
            // The mesh depends only on Resolution, Ratio and the two colors. Endpoints and radius
            // are applied later through GetGeometryTransforms.
            return TubeMeshFactory.GetTube(Resolution, Ratio, Color1, Color2);
        }

        /// <inheritdoc/>
        public override void GetGeometryTransforms(out Matrix4F meshTransform)
        {
            // Reads the fields directly. The resulting matrix places the factory tube between the
            // two points with the given radius.
            meshTransform = TubeMeshFactory.GetTubeTransform(_point1, _point2, _radius);
        }

        /// <summary>
        /// Fields are set directly, so no events or notifications fire during construction. The
        /// defaults give a red-to-blue tube from the zero vector to the unit Z vector, radius 0.5
        /// and 100 side segments.
        /// </summary>
        public Link()
        {
            _radius = 0.5f;
            _ratio = 0.5f;
            _resolution = 100;
            _point1 = Vector3F.Zero;
            _point2 = Vector3F.UnitZ;
            _color1 = Colors.Red;
            _color2 = Colors.Blue;
        }
    }
}
