/*
 * Camera commands for default interaction: wheel zoom, viewport move, rectangle zoom, and resets
 * to horizontal, vertical or full default views.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView.ViewManagement
{
  public interface IDefaultInteractionController
  {
    void ZoomByWheel( Vector2F zoomSigns, Vector2F relativeFromZero );
    void MoveViewport( in Vector2F delta );
    void ZoomByRectangle( Vector2F leftBottom, in Vector2F rightTop );
    void SetDefaultViewHorizontal();
    void SetDefaultViewVertical();
    void SetDefaultView();
  }
}
