/*
 * Reads vertices straight from a wrapped array: one at a time by index, three at a time from a
 * triangle's indices, or as a block copy. The constructor keeps a reference to the caller's array,
 * so later changes to that array show up here. Subclasses read VertexArray directly.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
	public class ArrayVertexReader<TVertex> : IVertexReader<TVertex> where TVertex : struct
	{
		protected readonly TVertex[] VertexArray;

	    public int Count
	    {
	        // Follows the wrapped array's length.
	        [MethodImpl(MethodImplOptions.NoInlining)] get => VertexArray.Length;
	    }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public ArrayVertexReader(TVertex[] array)
		{
			VertexArray = array;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetVertex(out TVertex vertex, int index)
		{
			// The index is not checked here; an out-of-range index throws IndexOutOfRangeException
			// from the array access.
			vertex = VertexArray[index];
		}
		
	    [MethodImpl(MethodImplOptions.NoInlining)]
		public void GetVertexTriangle(out VertexTriangle<TVertex> vertexTriangle, in IndexedTriangle indexedTriangle)
		{
			// Each corner is looked up on its own; repeated indices give repeated vertices.
			vertexTriangle.Vertex0 = VertexArray[indexedTriangle.Index0];
			vertexTriangle.Vertex1 = VertexArray[indexedTriangle.Index1];
			vertexTriangle.Vertex2 = VertexArray[indexedTriangle.Index2];
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void GetVertices(int sourceIndex, int count, TVertex[] destination, int destinationIndex)
	    {
	        // Array.Copy checks both ranges and throws, copying nothing, if count runs past either
	        // array.
	        Array.Copy(VertexArray, sourceIndex, destination, destinationIndex, count);
	    }
	}
}
