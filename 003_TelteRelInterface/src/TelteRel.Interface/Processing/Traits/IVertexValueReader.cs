using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
  /// <summary>
  /// Provides read Level access for TVertex vertices.
  /// <para>Thread safety - safe.</para>
  /// </summary>
  public interface IVertexValueReader<TVertex> : IVertexReader<TVertex>
    where TVertex : struct
  {
    /// <summary>
    /// index runs from 0 to Count - 1, as in IVertexReader.
    /// </summary>
    float GetLevel( int index );
    void GetLevelTriangle( out VertexTriangle<float> levelTriangle, in IndexedTriangle indexedTriangle );
    /// <summary>
    /// Reads the vertices and the levels of one triangle in a single call instead of two.
    /// </summary>
    void GetVertexAndLevelTriangles( out VertexTriangle<TVertex> vertexTriangle, out VertexTriangle<float> levelTriangle,
      in IndexedTriangle indexedTriangle );
  }
}
