/*
 * Single command that resets the scene view.
 */
namespace TelteRel.Interface.CameraView.ViewManagement
{
  public interface ISceneChangedHandler
  {
    void ResetSceneView();
  }
}
