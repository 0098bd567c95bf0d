using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Primitives
{
    /// <summary>
    /// Represents a simple single color pyramid with four triangle sides.
    /// </summary>
    public class Pyramid : SingleColorPrimitive
    {
        /// <inheritdoc/>
        public override void GetGeometryTransforms(out Matrix4F meshTransform)
        {
            // The factory mesh is used as it is.
            meshTransform = Matrix4F.Identity;
        }

        /// <inheritdoc/>
        public override Mesh GetMesh()
        {
            // A new mesh is built on each call. Pyramid has no properties that change it, so it
            // never raises MeshChanged.
            return PyramidMeshFactory.CreateFourSidePyramid();
        }
    }
}
