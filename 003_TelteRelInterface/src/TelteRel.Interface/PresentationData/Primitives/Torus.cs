/*
 * Describes a single torus. Unlike the other primitives, both radii are baked into the generated
 * mesh, so Radius and RadiusSmall call OnMeshChanged along with the two resolutions. Only Position
 * and Direction go through OnMeshTransformChanged, and the transform carries no scaling. Each
 * setter returns early when the value is unchanged.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
    public class Torus : SingleColorPrimitive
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
        /// Passed to the factory as the second resolution, beside Resolution.
        /// </summary>
        private int _resolutionSmall;
        public int ResolutionSmall
        {
            get => this._resolutionSmall;
            set
            {
                if (_resolutionSmall == value)
                {
                    return;
                }
                _resolutionSmall = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(ResolutionSmall));
            }
        }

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

        /// <summary>
        /// Changing Radius regenerates the mesh rather than rescaling it.
        /// </summary>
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
                OnMeshChanged();
                OnPropertyChanged(nameof(Radius));
            }
        }

        private float _radiusSmall;
        public float RadiusSmall
        {
            get => this._radiusSmall;
            set
            {
                if (_radiusSmall == value)
                {
                    return;
                }
                _radiusSmall = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(RadiusSmall));
            }
        }

        public override Mesh GetMesh()
        {
            // All four shape values go to TorusMeshFactory.GenerateTorus, so the mesh holds the
            // final size.
            return TorusMeshFactory.GenerateTorus(Resolution, ResolutionSmall, Radius, RadiusSmall);
        }

        public override void GetGeometryTransforms(out Matrix4F meshTransform)
        {
            // Only rotation and translation are applied here, since the size is already in the
            // mesh.
            meshTransform = this.Direction.GetRotation() * Matrix4F.Translation(this.Position);
        }

        /// <summary>
        /// Defaults are assigned directly with no notification: resolutions 100 and 30, radii 0.5
        /// and 0.1, and the torus sits at the origin facing +Z.
        /// </summary>
        public Torus()
        {
            _resolution = 100;
            _resolutionSmall = 30;
            _position = Vector3F.Zero;
            _direction = Vector3F.UnitZ;
            _radius = 0.5f;
            _radiusSmall = 0.1f;
        }
    }
}
