/*
 * Turns a flat index array into per-triangle contour queries. For triangle n it takes entries 3n,
 * 3n+1 and 3n+2, and has the value reader fetch both the vertices and their scalar values. It then
 * passes everything, with the level, to TriangleContourHelper.GetSection.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;

namespace TelteRel.Interface.Processing.Sections
{
    public class ContourTriangleSectionBuilder<TVertex> : ITriangleSectionBuilder<float> where TVertex : struct
    {
        /// <summary>
        /// Integer division: 10 indices give 3 triangles and the trailing entry is never read.
        /// </summary>
        public int PrimitiveCount => mIndices.Length / 3;

        private readonly IVertexValueReader<TVertex> mVertexReader;
        private readonly IVertexLinearInterpolator<TVertex> mVertexInterpolator;

        private readonly int[] mIndices;

        public ContourTriangleSectionBuilder(IVertexValueReader<TVertex> vertexReader, IVertexLinearInterpolator<TVertex> vertexInterpolator, int[] indices)
        {
            mVertexReader = vertexReader;
            mVertexInterpolator = vertexInterpolator;

            mIndices = indices;
        }

        public AbstractTriangleSection GetSection(int triangleIndex, float level)
        {

            // triangleIndex must be below PrimitiveCount, otherwise the array access throws.
            var indexTriangle = new IndexedTriangle(mIndices[triangleIndex * 3], mIndices[triangleIndex * 3 + 1], mIndices[triangleIndex * 3 + 2]);

            mVertexReader.GetVertexAndLevelTriangles(out VertexTriangle<TVertex> vertexTriangle, out VertexTriangle<float> levelTriangle, indexTriangle);

            return TriangleContourHelper.GetSection(
                    vertexTriangle,
                    levelTriangle,
                    indexTriangle,
                    mVertexInterpolator,
                    triangleIndex,
                    level);
        }
    }
}
