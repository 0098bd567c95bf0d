/*
 * Describes a single-color semisphere whose mesh comes from SemisphereMeshFactory, using an
 * iteration count derived from Resolution and the DrawBottomBase flag. Those two setters signal
 * OnMeshChanged because they alter the factory inputs. Radius, Position, Scale and Direction
 * signal OnMeshTransformChanged because they only feed GetGeometryTransforms.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
	public class SemiSphere : SingleColorPrimitive
	{
		private float _radius;
		private int _resolution;
		private Vector3F _position;
		private Vector3F _scale;
		private Vector3F _direction;
		private bool _drawBottomBase;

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

		public bool DrawBottomBase
		{
			get => _drawBottomBase;
			set
			{
				if (value == _drawBottomBase)
				{
					return;
				}

				_drawBottomBase = value;
				// Whether the base is drawn is baked into the mesh, so toggling it needs a mesh
				// rebuild, not a new transform.
				OnMeshChanged();
				OnPropertyChanged(nameof(DrawBottomBase));
			}
		}

		public override Mesh GetMesh()
		{
			// Resolution is not passed directly; the factory first maps it to an iteration count.
			return SemisphereMeshFactory.GetSemisphere(
				SemisphereMeshFactory.ResolutionToIterations(Resolution), _drawBottomBase);
		}

		public override void GetGeometryTransforms(out Matrix4F meshTransform)
		{
			// Radius scales all three axes equally before the per-axis Scale is applied; Radius
			// 0.5 with Scale (1,1,2) gives factors (1, 1, 2), stretching only the local Z axis
			// that is then turned onto Direction.
			meshTransform =
				Matrix4F.Scaling(Radius * 2 * Scale.X, Radius * 2 * Scale.Y, Radius * 2 * Scale.Z) *
				Matrix4F.RotationAlign(Vector3F.UnitZ, Direction) *
				Matrix4F.Translation(Position);
		}

		public SemiSphere()
		{
			_radius = 0.5f;
			_resolution = 100;
			_scale = new Vector3F(1f);
			_direction = Vector3F.UnitZ;
			_drawBottomBase = true;
		}
	}
}
