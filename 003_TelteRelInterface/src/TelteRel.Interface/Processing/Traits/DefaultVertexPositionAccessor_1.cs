using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
	/// <summary>
	/// Default implementation of a vertex accessor which accesses vertices when they are their own positions.
	/// </summary>
	/// <typeparam name="TVertex"> The vertex type in which positions are available.</typeparam>
	public class DefaultVertexPositionAccessor<TVertex> : IVertexPositionAccessor<TVertex, TVertex>
		where TVertex : struct
	{
		/// <summary>
		/// Default instance of this class.
		/// </summary>
		public static readonly DefaultVertexPositionAccessor<TVertex> Instance = new DefaultVertexPositionAccessor<TVertex>();

		/// <summary>
		/// Each vertex is its own position, so it is copied out unchanged. The struct constraint
		/// makes that a value copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetPosition(in TVertex vertex, out TVertex position)
		{
			position = vertex;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetPositions(in VertexTriangle<TVertex> vertexTriangle, out VertexTriangle<TVertex> positionTriangle)
		{
			positionTriangle = vertexTriangle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetPositions(TVertex[] source, int sourceIndex, int count, TVertex[] destination, int destinationIndex)
		{
			for (int i = 0; i < count; ++i)
			{
				destination[destinationIndex + i] = source[sourceIndex + i];
			}
		}
	}
}
