/*
 * Chooses a 3D synchronization mode: Full or Rotation.
 */
namespace TelteRel.Interface.CameraView
{
  public enum Synch3DType
  {
    Full,
    Rotation
  }
}
