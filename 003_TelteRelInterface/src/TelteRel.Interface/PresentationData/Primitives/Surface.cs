/*
 * Wraps a caller-supplied mesh, which GetMesh returns unchanged with an identity transform. The
 * setter compares references, so edits inside the same Mesh object signal nothing.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Primitives
{
	public class Surface : SingleColorPrimitive
	{
		private Mesh _surfaceMesh;

		public Mesh SurfaceMesh
		{
			get => _surfaceMesh;
			set
			{
				if (ReferenceEquals(_surfaceMesh, value)) return;

				_surfaceMesh = value;
				OnMeshChanged();
				OnPropertyChanged(nameof(SurfaceMesh));
			}
		}

		public override Mesh GetMesh()
		{
			return _surfaceMesh;
		}

		public override void GetGeometryTransforms(out Matrix4F meshTransform)
		{
			meshTransform = Matrix4F.Identity;
		}
	}
}
