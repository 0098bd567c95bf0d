/*
 * Uses one coordinate of each stored position as that vertex's scalar level. For example,
 * axisIndex 2 makes Z the level. Positions come from the inherited array. Each level is read from
 * the position on demand, so the two can never get out of step.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
	public class DefaultVector3FVertexValueReader : ArrayVertexReader<Vector3F>, IVertexValueReader<Vector3F>
	{
	    /// <summary>
	    /// Passed to Vector3F's indexer; it is not range-checked here, so that indexer decides what
	    /// happens with a bad value.
	    /// </summary>
	    private readonly int axisIndex;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public DefaultVector3FVertexValueReader(Vector3F[] array, int axisIndex) : base(array)
		{
		    this.axisIndex = axisIndex;
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
		public float GetLevel(int index)
	    {
	        // Example: position (1,2,5) with axisIndex 2 gives 5.
	        return VertexArray[index][axisIndex];
	    }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetLevelTriangle(out VertexTriangle<float> levelTriangle, in IndexedTriangle indexedTriangle)
		{
			// Each corner's level is the chosen coordinate of the vertex at the same triangle
			// index.
			levelTriangle.Vertex0 = VertexArray[indexedTriangle.Index0][axisIndex];
			levelTriangle.Vertex1 = VertexArray[indexedTriangle.Index1][axisIndex];
			levelTriangle.Vertex2 = VertexArray[indexedTriangle.Index2][axisIndex];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetVertexAndLevelTriangles(out VertexTriangle<Vector3F> vertexTriangle, out VertexTriangle<float> levelTriangle, in IndexedTriangle indexedTriangle)
		{
			// Both triangles are filled from the same three indices, so level corner i belongs to
			// vertex corner i.
			vertexTriangle.Vertex0 = VertexArray[indexedTriangle.Index0];
			vertexTriangle.Vertex1 = VertexArray[indexedTriangle.Index1];
			vertexTriangle.Vertex2 = VertexArray[indexedTriangle.Index2];
			levelTriangle.Vertex0 = VertexArray[indexedTriangle.Index0][axisIndex];
			levelTriangle.Vertex1 = VertexArray[indexedTriangle.Index1][axisIndex];
			levelTriangle.Vertex2 = VertexArray[indexedTriangle.Index2][axisIndex];
		}
	}
}
