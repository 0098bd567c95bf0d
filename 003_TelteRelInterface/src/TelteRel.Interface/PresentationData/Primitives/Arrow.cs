/*
 * Describes a single arrow whose geometry and placement are handled separately. Resolution and the
 * two ratios shape the mesh, so their setters call OnMeshChanged, and GetMesh builds from them.
 * Position, Direction, Radius and Height only place that mesh, so their setters call
 * OnMeshTransformChanged, and GetGeometryTransforms builds a matrix from them. Each setter returns
 * early on an equal value, so neither hook nor the property change fires.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
    public class Arrow : SingleColorPrimitive
    {
        /// <summary>
        /// Value the constructor gives Resolution.
        /// </summary>
        public const int DefaultResolution = 100;

        private int _resolution;
        public int Resolution
        {
            get => this._resolution;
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

        /// <summary>
        /// Passed unchanged to ArrowMeshFactory.GenerateArrow, so changing it needs a new mesh
        /// rather than a new transform.
        /// </summary>
        private float _baseToConeRadiusRatio;
        public float BaseToConeRadiusRatio
        {
            get => this._baseToConeRadiusRatio;
            set
            {
                if (_baseToConeRadiusRatio == value)
                {
                    return;
                }
                _baseToConeRadiusRatio = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(BaseToConeRadiusRatio));
            }
        }

        private float _tipToFullLengthRatio;
        public float TipToFullLengthRatio
        {
            get => this._tipToFullLengthRatio;
            set
            {
                if (_tipToFullLengthRatio == value)
                {
                    return;
                }
                _tipToFullLengthRatio = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(TipToFullLengthRatio));
            }
        }

        /// <summary>
        /// Position and the properties after it change only the transform, not the mesh.
        /// </summary>
        private Vector3F _position;
        public Vector3F Position
        {
            get => this._position;
            set
            {
                if (_position == value)
                {
                    return;
                }
                _position = value;
                OnMeshTransformChanged();
                OnPropertyChanged(nameof(Position));
            }
        }

        private Vector3F _direction;
        public Vector3F Direction
        {
            get => this._direction;
            set
            {
                if (_direction == value)
                {
                    return;
                }
                _direction = value;
                OnMeshTransformChanged();
                OnPropertyChanged(nameof(Direction));
            }
        }

        private float _radius;
        public float Radius
        {
            get => this._radius;
            set
            {
                if (_radius == value)
                {
                    return;
                }
                _radius = value;
                OnMeshTransformChanged();
                OnPropertyChanged(nameof(Radius));
            }
        }

        private float _height;
        public float Height
        {
            get => this._height;
            set
            {
                if (_height == value)
                {
                    return;
                }
                _height = value;
                OnMeshTransformChanged();
                OnPropertyChanged(nameof(Height));
            }
        }

        /// <summary>
        /// Builds a fresh mesh from the current Resolution and ratios on each call. Radius and
        /// Height are not used here because they are applied in the transform instead.
        /// </summary>
        public override Mesh GetMesh()
        {
            return ArrowMeshFactory.GenerateArrow(Resolution, BaseToConeRadiusRatio, TipToFullLengthRatio);
        }

        public override void GetGeometryTransforms(out Matrix4F meshTransform)
        {
            // Scales x and y by the diameter and z by Height, then rotates toward Direction and
            // translates to Position, in that multiplication order. A radius of 0.25 and a height
            // of 3 give Scaling(0.5, 0.5, 3), and the defaults give a unit scale.
            meshTransform = Matrix4F.Scaling(Radius * 2, Radius * 2, Height) * this.Direction.GetRotation() * Matrix4F.Translation(this.Position);
        }

        /// <summary>
        /// Fields are set directly, so construction raises no change events; the arrow starts at
        /// the origin, pointing along +Z.
        /// </summary>
        public Arrow()
        {
            _resolution = DefaultResolution;
            _baseToConeRadiusRatio = 0.5f;
            _tipToFullLengthRatio = 0.5f;
            _position = Vector3F.Zero;
            _direction = Vector3F.UnitZ;
            _radius = 0.5f;
            _height = 1f;
        }
    }
}
