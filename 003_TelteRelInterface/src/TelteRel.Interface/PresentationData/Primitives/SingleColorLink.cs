/*
 * Describes a tube between two points. Only Resolution changes the mesh, so its setter calls
 * OnMeshChanged. Radius and both endpoints only alter placement, so their setters call
 * OnMeshTransformChanged, and GetGeometryTransforms asks TubeMeshFactory for the matrix. Setters
 * return early on an unchanged value.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
    public class SingleColorLink : SingleColorPrimitive
    {
        private float _radius;
        private int _resolution;
        private Vector3F _point1;
        private Vector3F _point2;

        /// <summary>
        /// Although it sets thickness, Radius is applied through the transform and not baked into
        /// the mesh.
        /// </summary>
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

        public Vector3F Point1
        {
            get => this._point1;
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
            get => this._point2;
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

        public override Mesh GetMesh()
        {
            // The tube depends only on _resolution, so moving an endpoint or changing the radius
            // reuses the same mesh.
            return TubeMeshFactory.GetTube(this._resolution);
        }

        public override void GetGeometryTransforms(out Matrix4F meshTransform)
        {
            // Placement, length and thickness all come from GetTubeTransform, built from both
            // endpoints and the radius.
            meshTransform = TubeMeshFactory.GetTubeTransform(this._point1, this._point2, this._radius);
        }

        /// <summary>
        /// Starts as a tube from the origin to UnitZ with radius 0.5, set without raising events.
        /// </summary>
        public SingleColorLink()
        {
            _radius = 0.5f;
            _resolution = 100;
            _point1 = Vector3F.Zero;
            _point2 = Vector3F.UnitZ;
        }
    }
}
