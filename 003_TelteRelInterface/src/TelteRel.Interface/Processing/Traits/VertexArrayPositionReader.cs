/*
 * Gives Vector3F positions from an array of any vertex struct, getting each position through an
 * accessor. Positions are not stored here; every call asks the accessor again. Count is the length
 * of the vertex array.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
	public class VertexArrayPositionReader<TVertex> : IVertexReader<Vector3F> where TVertex : struct
	{
		private readonly TVertex[] vertices;
		private readonly IVertexPositionAccessor<TVertex, Vector3F> positionAccessor;

	    public int Count
	    {
            // Follows the wrapped vertex array's length.
            [MethodImpl(MethodImplOptions.NoInlining)] get => vertices.Length;
	    }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public VertexArrayPositionReader(TVertex[] vertexArray, IVertexPositionAccessor<TVertex, Vector3F> positionAccessor)
		{
			vertices = vertexArray;
			this.positionAccessor = positionAccessor;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetVertex(out Vector3F position, int index)
		{
			// The accessor is asked on every call; results are not cached.
			positionAccessor.GetPosition(vertices[index], out position);
		}
		
	    [MethodImpl(MethodImplOptions.NoInlining)]
		public void GetVertexTriangle(out VertexTriangle<Vector3F> vertexTriangle, in IndexedTriangle indexedTriangle)
		{
			// The three corners are fetched into locals, and the triangle is built only after all
			// three succeed.
			positionAccessor.GetPosition(vertices[indexedTriangle.Index0], out var v0);
			positionAccessor.GetPosition(vertices[indexedTriangle.Index1], out var v1);
			positionAccessor.GetPosition(vertices[indexedTriangle.Index2], out var v2);
			vertexTriangle = new VertexTriangle<Vector3F>(v0, v1, v2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetVertices(int sourceIndex, int count, Vector3F[] destination, int destinationIndex)
		{
			// Copies one element at a time because each position must go through the accessor. A
			// count of 0 writes nothing. If an index runs out of range, elements before it stay
			// written.
			for (var i = 0; i < count; i++)
			{
				positionAccessor.GetPosition(vertices[sourceIndex + i], out destination[destinationIndex + i]);
			}
		}
	}
}
