/*
 * Builds and returns a Mesh.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Primitives
{
  public interface IMeshCreator
  {
    Mesh GetMesh();
  }
}
