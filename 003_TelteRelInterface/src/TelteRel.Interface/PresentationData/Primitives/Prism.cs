/*
 * Describes a single-colour prism: a 2D outline extruded along a bottom-to-top vector. Each setter
 * signals the mesh change between its changing and changed notifications, and GetMesh builds
 * geometry from both values.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
	public class Prism : SingleColorPrimitive
	{
		private Vector2F[] _side;
		private Vector3F _bottomToTopVector;

		public Vector2F[] Side
		{
			get => _side;
			set
			{
				// The check compares array references, so editing elements of the same array in
				// place raises no mesh change.
				if (_side == value) return;

				OnPropertyChanging(nameof(Side));
				_side = value;
				OnMeshChanged();
				OnPropertyChanged(nameof(Side));
			}
		}

		public Vector3F BottomToTopVector
		{
			get => _bottomToTopVector;
			set
			{
				if (_bottomToTopVector == value) return;

				OnPropertyChanging(nameof(BottomToTopVector));
				_bottomToTopVector = value;
				OnMeshChanged();
				OnPropertyChanged(nameof(BottomToTopVector));
			}
		}

		public override Mesh GetMesh()
		{
			return PrismMeshFactory.GetPrismGeometry(_side, _bottomToTopVector);
		}

		public override void GetGeometryTransforms(out Matrix4F meshTransform)
		{
			// The extrusion vector is already built into the mesh, so no extra transform is
			// needed.
			meshTransform = Matrix4F.Identity;
		}

		public Prism()
		{
			// The default extrusion is one unit along Z. Side stays null until it is assigned.
			_bottomToTopVector = Vector3F.UnitZ;
		}
	}
}
