/*
 * Indexed read access to Count value-type vertices: one vertex, a triangle through an
 * IndexedTriangle, or a range copied into a destination array at an offset.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
  public interface IVertexReader<TVertex> where TVertex : struct
  {
    int Count { get; }
    void GetVertex( out TVertex vertex, int index );
    void GetVertexTriangle( out VertexTriangle<TVertex> vertexTriangle, in IndexedTriangle indexedTriangle );
    void GetVertices( int sourceIndex, int count, TVertex[] destination, int destinationIndex );
  }
}
