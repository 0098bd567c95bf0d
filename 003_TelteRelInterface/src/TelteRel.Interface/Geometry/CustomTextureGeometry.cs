/*
 * Keeps a mesh handed in from outside and returns it unchanged. Assigning a different instance
 * raises MeshChanged first, then the Mesh property notification.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Geometry {
  public class CustomTextureGeometry:TextureGeometry {
    private TextureMesh mesh_;

    public TextureMesh Mesh { [MethodImpl(MethodImplOptions.NoInlining)]get => mesh_; [MethodImpl(MethodImplOptions.NoInlining)]set{
      if (Mesh==value) return;
      mesh_=value;
      OnMeshChanged();
      OnPropertyChanged(nameof(Mesh));
    } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override TextureMesh GetMesh() {
      return Mesh;
    }
  }
}
