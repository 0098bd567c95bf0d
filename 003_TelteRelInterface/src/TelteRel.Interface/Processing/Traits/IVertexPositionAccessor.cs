using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
  /// <summary>
  /// Provides read VertexPosition and modify Position access for TVertex vertices.
  /// <para>Thread safety - safe.</para>
  /// </summary>
  public interface IVertexPositionAccessor<TVertex, TPosition>
    where TVertex : struct
    where TPosition : struct
  {
    /// <summary>
    /// vertex is passed by readonly reference and is not copied; position is an out parameter and
    /// is always assigned.
    /// </summary>
    void GetPosition( in TVertex vertex, out TPosition position );
    void GetPositions( in VertexTriangle<TVertex> vertexTriangle, out VertexTriangle<TPosition> positionTriangle );
    /// <summary>
    /// Copies count items from source[sourceIndex] to destination[destinationIndex]; both ranges
    /// must fit in their arrays.
    /// </summary>
    void GetPositions( TVertex[] source, int sourceIndex, int count, TPosition[] destination, int destinationIndex );
  }
}
