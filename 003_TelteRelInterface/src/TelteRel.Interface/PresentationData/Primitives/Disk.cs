/*
 * Describes a single-color disk built the same way as Cylinder: DiskMeshFactory produces a mesh
 * from Resolution alone, and the size, orientation and placement properties reach it only through
 * the matrix from GetGeometryTransforms. Resolution changes signal OnMeshChanged; every other
 * geometric setter signals OnMeshTransformChanged and then raises its property notification.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
	public class Disk : SingleColorPrimitive
	{
		private float _radius;
		private float _height;
		private int _resolution;
		private Vector3F _position;
		private Vector3F _direction;
		private Vector3F _scale;

		public float Radius
		{
			get => _radius;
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

		public float Height
		{
			get => _height;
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

		public int Resolution
		{
			get => _resolution;
			set
			{
				if (_resolution == value)
				{
					return;
				}

				_resolution = value;
				// Only Resolution feeds the factory, so only this setter requests a rebuilt mesh.
				OnMeshChanged();
				OnPropertyChanged(nameof(Resolution));
			}
		}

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
			return DiskMeshFactory.CreateDisk(Resolution);
		}

		public override void GetGeometryTransforms(out Matrix4F meshTransform)
		{
			// The product chains scaling, a rotation taking UnitZ onto Direction, and translation
			// by Position; Radius 1, Height 0.2 and Scale (1,1,1) give scale factors (2, 2, 0.2).
			meshTransform =
				Matrix4F.Scaling(Radius * 2 * Scale.X, Radius * 2 * Scale.Y, Height * Scale.Z) *
				Matrix4F.RotationAlign(Vector3F.UnitZ, Direction) *
				Matrix4F.Translation(Position);
		}

		public Disk()
		{
			_radius = 0.5f;
			_height = 1f;
			// Unlike Cylinder, this default is a literal 100 rather than a named constant.
			_resolution = 100;
			_direction = Vector3F.UnitZ;
			_scale = new Vector3F(1f);
		}
	}
}
