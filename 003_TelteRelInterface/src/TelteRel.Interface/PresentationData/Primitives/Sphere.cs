/*
 * Describes a single-color sphere whose mesh comes from SphereMeshFactory, refined by an iteration
 * count derived from Resolution. Its transform is built from Radius and Position only, with no
 * direction or per-axis scale.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
	public class Sphere : SingleColorPrimitive
	{
		public const int DefaultResolution = 100;

		private float _radius;
		private int _resolution;
		private Vector3F _position;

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

		public override Mesh GetMesh()
		{
			return SphereMeshFactory.GetSphere(SphereMeshFactory.ResolutionToIterations(Resolution));
		}

		public override void GetGeometryTransforms(out Matrix4F meshTransform)
		{
			// Dividing by 0.5 gives one uniform factor relative to the default Radius 0.5: Radius
			// 2 scales by 4, and Radius 0.5 scales by 1.
			meshTransform = Matrix4F.Scaling(Radius / 0.5f) * Matrix4F.Translation(Position);
		}

		public Sphere()
		{
			_radius = 0.5f;
			_resolution = DefaultResolution;
		}
	}
}
