/*
 * Plane-cut counterpart of the contour builder. For triangle n it reads indices 3n to 3n+2,
 * fetches the three vertices, then extracts their positions. TriangleSectionHelper.GetSection
 * measures the positions against the plane while interpolating whole vertices.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Sections
{
    /// <summary>
    /// Builds planar sections of indexed triangles.
    /// </summary>
    public class SectionBuilderContext<TVertex> : ITriangleSectionBuilder<Plane> where TVertex : struct
    {
        /// <summary>
        /// Counts whole triples only; a trailing partial triple is ignored.
        /// </summary>
        public int PrimitiveCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mIndices.Length / 3;
        }

        private readonly IVertexReader<TVertex> mVertexReader;
        private readonly IVertexPositionAccessor<TVertex, Vector3F> mVertexPositionAccessor;
        private readonly IVertexLinearInterpolator<TVertex> mVertexInterpolator;

        /// <summary>
        /// Stored by reference, not copied, so later edits to the caller's array affect later
        /// GetSection calls.
        /// </summary>
        private readonly int[] mIndices;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SectionBuilderContext(
                IVertexReader<TVertex> vertexReader,
                IVertexPositionAccessor<TVertex, Vector3F> vertexPositionAccessor,
                IVertexLinearInterpolator<TVertex> vertexInterpolator,
                int[] indices)
        {            
            mVertexReader = vertexReader;
            mVertexPositionAccessor = vertexPositionAccessor;
            mVertexInterpolator = vertexInterpolator;

            mIndices = indices;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AbstractTriangleSection GetSection(int triangleIndex, Plane plane)
        {
            // A triangleIndex past PrimitiveCount makes the array access throw.
            var indexTriangle = new IndexedTriangle(mIndices[triangleIndex * 3], mIndices[triangleIndex * 3 + 1], mIndices[triangleIndex * 3 + 2]);

            mVertexReader.GetVertexTriangle(out VertexTriangle<TVertex> vertexTriangle, indexTriangle);
            // Positions come in a second step because the plane test needs Vector3F coordinates,
            // while the returned points are full TVertex values.
            mVertexPositionAccessor.GetPositions(vertexTriangle, out VertexTriangle<Vector3F> positionTriangle);

            return TriangleSectionHelper.GetSection(
                    vertexTriangle,
                    positionTriangle,
                    indexTriangle,
                    mVertexInterpolator,
                    triangleIndex,
                    plane);
        }
    }
}
