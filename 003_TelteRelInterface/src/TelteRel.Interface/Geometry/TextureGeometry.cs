/*
 * Base for geometries that build a TextureMesh on request; derived classes call OnMeshChanged to
 * raise MeshChanged when their mesh goes stale.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Geometry {
  public abstract class TextureGeometry:BaseNotifyProperty {
    public abstract TextureMesh GetMesh();
    
    public event EventHandler? MeshChanged;
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void OnMeshChanged() {
      MeshChanged?.Invoke(this,EventArgs.Empty);
    }
  }
}
