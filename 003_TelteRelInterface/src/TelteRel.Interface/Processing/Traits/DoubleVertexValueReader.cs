/*
 * Pairs the inherited vertex array with a separate float array of levels, looked up by the same
 * vertex indices. Count comes only from the vertex array, and the constructor does not compare the
 * two lengths. If the level array is shorter, a lookup past its end throws
 * IndexOutOfRangeException even when the vertex index is valid. Both arrays are kept by reference.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
    public class DoubleVertexValueReader<TVertex> : ArrayVertexReader<TVertex>, IVertexValueReader<TVertex> where TVertex : struct
    {
        /// <summary>
        /// Parallel to VertexArray: element i is the level of vertex i.
        /// </summary>
        private readonly float[] levelArray;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DoubleVertexValueReader(TVertex[] vertexArray, float[] valueArray) : base(vertexArray)
        {
            levelArray = valueArray;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetLevel(int index)
        {
            // Reads only the level array, so this works for any index inside that array.
            return levelArray[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetLevelTriangle(out VertexTriangle<float> levelTriangle, in IndexedTriangle indexedTriangle)
        {
            // Each corner's level comes from the same triangle index used for its vertex.
            levelTriangle.Vertex0 = levelArray[indexedTriangle.Index0];
            levelTriangle.Vertex1 = levelArray[indexedTriangle.Index1];
            levelTriangle.Vertex2 = levelArray[indexedTriangle.Index2];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetVertexAndLevelTriangles(out VertexTriangle<TVertex> vertexTriangle, out VertexTriangle<float> levelTriangle, in IndexedTriangle indexedTriangle)
        {
            // Vertices are read before levels. If a level lookup throws, the vertex triangle has
            // already been written.
            vertexTriangle.Vertex0 = VertexArray[indexedTriangle.Index0];
            vertexTriangle.Vertex1 = VertexArray[indexedTriangle.Index1];
            vertexTriangle.Vertex2 = VertexArray[indexedTriangle.Index2];
            levelTriangle.Vertex0 = levelArray[indexedTriangle.Index0];
            levelTriangle.Vertex1 = levelArray[indexedTriangle.Index1];
            levelTriangle.Vertex2 = levelArray[indexedTriangle.Index2];
        }
    }
}
