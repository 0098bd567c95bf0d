using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView.ViewManagement
{
  /// <summary>
  /// Inherits DataScalesChanged, so every view manager must handle scale changes.
  /// </summary>
  public interface IViewManager : ICoreChangesHandler
  {
    ISceneChangesTracker SceneChangesTracker { get; }

    /// <summary>
    /// Apply default viewport setup
    /// </summary>
    void ViewManagerActivated();

    /// <summary>
    /// Calls if context view control container resized
    /// </summary>
    void UpdateViewRatio();
  }

  public interface IViewManager2D : IViewManager
  {
    void SetupDefaultView();
  }
  public interface IViewManager3D : IViewManager
  {
    /// <summary>
    /// 3D setup needs the screen ratio, for example from
    /// IScreenRatioInfo.GetScreenRatioWidthDevByHeight; 2D setup takes no ratio.
    /// </summary>
    void SetupDefaultView( float screenRationWidthDevByH );
  }
}
