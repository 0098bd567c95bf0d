/*
 * Describes a single-color tetrahedron whose mesh takes no size parameters. Scale, Direction and
 * Position all act through GetGeometryTransforms, so every setter here signals
 * OnMeshTransformChanged and none requests a new mesh.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
	public class Tetrahedron : SingleColorPrimitive
	{
		private Vector3F _position;
		private Vector3F _direction;
		private Vector3F _scale;

		public Vector3F Position
		{
			get => _position;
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

		public Vector3F Direction
		{
			get => _direction;
			set
			{
				if (value == _direction)
				{
					return;
				}

				_direction = value;
				OnMeshTransformChanged();
				OnPropertyChanged(nameof(Direction));
			}
		}

		public Vector3F Scale
		{
			get => _scale;
			set
			{
				if (value == _scale)
				{
					return;
				}

				_scale = value;
				OnMeshTransformChanged();
				OnPropertyChanged(nameof(Scale));
			}
		}

		public override Mesh GetMesh()
		{
			return TetrahedronMeshFactory.CreateTetrahedron();
		}

		public override void GetGeometryTransforms(out Matrix4F meshTransform)
		{
			// Scale is used as is, with no radius factor, and the rotation comes from
			// Direction.GetRotation() rather than from RotationAlign from UnitZ as in Cylinder,
			// Disk and SemiSphere. The default Scale (1,1,1) leaves the factory size unchanged.
			meshTransform =
				Matrix4F.Scaling(Scale.X, Scale.Y, Scale.Z) *
				Direction.GetRotation() *
				Matrix4F.Translation(Position);
		}

		public Tetrahedron()
		{
			_direction = Vector3F.UnitZ;
			_scale = new Vector3F(1f);
		}
	}
}
