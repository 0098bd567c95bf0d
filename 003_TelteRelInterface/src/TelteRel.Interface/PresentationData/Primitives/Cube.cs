/*
 * Describes a single box whose mesh never varies: GetMesh takes no parameters from the object.
 * Size, Position and Direction change only the transform, so every setter calls
 * OnMeshTransformChanged, and an equal value returns before doing so.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
    public class Cube : SingleColorPrimitive
    {
        private Vector3F _size;
        public Vector3F Size
        {
            get => this._size;
            set
            {
                if (_size == value)
                {
                    return;
                }
                _size = value;
                OnMeshTransformChanged();
                OnPropertyChanged(nameof(Size));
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
        
        public override Mesh GetMesh()
        {
            return CubeMeshFactory.GenerateCube();
        }

        public override void GetGeometryTransforms(out Matrix4F meshTransform)
        {
            // Size scales each axis independently before rotating to Direction and moving to
            // Position; a Size of (2, 1, 3) stretches x twice and z three times.
            meshTransform = Matrix4F.Scaling(Size) * this.Direction.GetRotation() * Matrix4F.Translation(this.Position);
        }

        /// <summary>
        /// _position is not assigned, so it keeps the field's default value; the size starts at 1
        /// on every axis and the direction along +Z.
        /// </summary>
        public Cube()
        {
            _size = new Vector3F(1);
            _direction = Vector3F.UnitZ;
        }
    }
}
