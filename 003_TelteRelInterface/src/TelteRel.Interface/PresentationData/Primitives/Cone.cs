/*
 * Describes a single cone. Its mesh depends only on Resolution, so that setter calls
 * OnMeshChanged. Position, Direction, Radius and Height feed the matrix from
 * GetGeometryTransforms, so their setters call OnMeshTransformChanged. An unchanged value returns
 * before any hook or notification.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
    public class Cone : SingleColorPrimitive
    {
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
        /// Radius and Height below are size settings, but they go through the transform, so
        /// changing them reuses the existing mesh.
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

        public override Mesh GetMesh()
        {
            // Radius and Height are not passed to the factory, so the cone keeps one mesh per
            // Resolution.
            return ConeMeshFactory.GetCone(Resolution);
        }

        public override void GetGeometryTransforms(out Matrix4F meshTransform)
        {
            // The scale is taken from the diameter in x and y and from Height in z, followed by
            // the rotation to Direction and the translation to Position. A radius of 1 and a
            // height of 2 give Scaling(2, 2, 2), and the defaults of 0.5 and 1 give a unit scale.
            meshTransform = Matrix4F.Scaling(Radius * 2, Radius * 2, Height) * this.Direction.GetRotation() * Matrix4F.Translation(this.Position);
        }

        /// <summary>
        /// Defaults are written to the fields directly, so nothing is raised while constructing.
        /// </summary>
        public Cone()
        {
            _resolution = 100;
            _position = Vector3F.Zero;
            _direction = Vector3F.UnitZ;
            _radius = 0.5f;
            _height = 1f;
        }
    }
}
