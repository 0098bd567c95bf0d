/*
 * Builds a flat four-corner quad from an origin, two edge directions and a size. The corner
 * positions are cached until one of those four properties changes. Each setter ignores an equal
 * value. Otherwise it stores the value, drops the cache and raises MeshChanged before the property
 * notification. GetMesh rebuilds the corners when needed and wraps them with the fixed texture
 * coordinates and triangle indices made in the constructor.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Geometry {
  public class RectTextureGeometry:TextureGeometry {
    private readonly Int32[] triangles_;
    private readonly Vector2F[] textureCoordinates_;

    private Vector3F origin_;
    private Vector2F size_;
    private Vector3F directionX_;
    private Vector3F directionY_;

    public Vector3F Origin { [MethodImpl(MethodImplOptions.NoInlining)]get => origin_; [MethodImpl(MethodImplOptions.NoInlining)]set {
      if (Origin==value) return;
      origin_=value;
      RecalcMesh();
      OnPropertyChanged(nameof(Origin));
    } }
    public Vector2F Size { [MethodImpl(MethodImplOptions.NoInlining)]get => size_; [MethodImpl(MethodImplOptions.NoInlining)]set {
      if (Size==value) return;
      size_=value;
      RecalcMesh();
      OnPropertyChanged(nameof(Size));
    } }
    public Vector3F DirectionX { [MethodImpl(MethodImplOptions.NoInlining)]get => directionX_; [MethodImpl(MethodImplOptions.NoInlining)]set {
      if (DirectionX==value) return;
      directionX_=value;
      RecalcMesh();
      OnPropertyChanged(nameof(DirectionX));
    } }
    public Vector3F DirectionY { [MethodImpl(MethodImplOptions.NoInlining)]get => directionY_; [MethodImpl(MethodImplOptions.NoInlining)]set {
      if (DirectionY==value) return;
      directionY_=value;
      RecalcMesh();
      OnPropertyChanged(nameof(DirectionY));
    } }

    /// <summary>
    /// Cached corner positions, where null means stale; every TextureMesh returned before the next
    /// change shares this same array.
    /// </summary>
    private Vector3F[]? mesh_;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override TextureMesh GetMesh() {
      // With the defaults (origin zero, size 1, unit X and Y), the corners are (0,0,0), (1,0,0),
      // (1,1,0) and (0,1,0), in order around the quad.
      mesh_??=new[]{
        Origin,
        Origin+Size.X*DirectionX,
        Origin+Size.X*DirectionX+Size.Y*DirectionY,
        Origin+Size.Y*DirectionY
      };
      return new TextureMesh(mesh_,textureCoordinates_,triangles_);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RecalcMesh() {
      mesh_=null;
      OnMeshChanged();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RectTextureGeometry() {
      // Two triangles that share the diagonal between corners 1 and 3: 0-1-3 and 3-1-2.
      triangles_=new[]{0,1,3,3,1,2};
      // One coordinate per corner, in corner order; the origin corner gets V=1, so V runs against
      // DirectionY.
      textureCoordinates_=new[] {
        new Vector2F(0,1),
        new Vector2F(1,1),
        new Vector2F(1,0),
        new Vector2F(0,0)
      };
      origin_=Vector3F.Zero;
      size_=new Vector2F(1);
      directionX_=Vector3F.UnitX;
      directionY_=Vector3F.UnitY;
    }
  }
}
