/*
 * Bundles vertex positions, per-vertex texture coordinates and triangle indices, keeping the given
 * arrays by reference rather than copying them. Derived classes read all three through the
 * protected Accessor delegate.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Geometry {
  public class TextureMesh {
    private readonly Vector3F[] positions_;
    private readonly Vector2F[] textureCoordinates_;
    private readonly Int32[] indices_;

    protected static Func<TextureMesh,(Vector3F[] Position,Vector2F[] TextureCoordinates,Int32[] Indices)> Accessor=a => (a.positions_,a.textureCoordinates_,a.indices_);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TextureMesh(Vector3F[] positions,Vector2F[] textureCoordinates,Int32[] indices) {
      if (positions==null) throw new NullReferenceException(nameof(positions));
      // Positions and texture coordinates must pair one to one; the indices are not checked.
      if (positions.Length!=textureCoordinates.Length) throw new ArgumentException();
      positions_=positions;
      textureCoordinates_=textureCoordinates;
      indices_=indices;
    }
  }
}
