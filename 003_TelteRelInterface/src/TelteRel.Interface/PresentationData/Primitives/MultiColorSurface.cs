/*
 * Wraps a caller-supplied ColoredMesh as a multicolor primitive. GetMesh hands back the stored
 * mesh unchanged, and the geometry transform is the identity, so the mesh is drawn in its own
 * coordinates. Assigning a mesh that compares unequal raises MeshChanged.
 */
namespace TelteRel.Interface.PresentationData.Primitives
{
    /// <summary>
    /// Represents a simple multi color surface.
    /// </summary>
    public class MultiColorSurface :
    MultiColorPrimitive
    {
        private ColoredMesh  _surface;

        /// <summary>
        /// Surface of the primitive.
        /// </summary>
        public ColoredMesh SurfaceMesh
        {
            get
            {
                return _surface;
            }

            set
            {
                if (_surface == value)
                {
                    return;
                }
                _surface = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(SurfaceMesh));
            }
        }

        /// <inheritdoc/>
        public override ColoredMesh GetMesh()
        {
            // Returns null until SurfaceMesh has been assigned.
            return _surface;
        }

        public override void GetGeometryTransforms(out Data.Matrix4F meshTransform)
        {
            meshTransform = Data.Matrix4F.Identity;
        }
    }
}
