/*
 * Receives scene change notifications: per-item data, transform, visibility and bounds-visibility
 * changes, item add and remove, clearing, and bulk replacement.
 */
using System.Collections.Generic;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.CameraView.ViewManagement
{
  public interface ISceneChangesTracker
  {
    void OnDataChanged( RenderData renderData );
    void OnTransformChanged( RenderData renderData );
    void OnVisibilityChanged( RenderData renderData );
    void OnIsBoundsVisibleChanged( RenderData renderData );
    void OnItemAdded( RenderData newItem );
    void OnItemRemoved( RenderData oldItem );
    void OnItemsCleared();
    /// <summary>
    /// Bulk overload of OnDataChanged, given the old and new item lists together.
    /// </summary>
    void OnDataChanged( IReadOnlyList<RenderData> oldItems, IReadOnlyList<RenderData> newItems );
  }
}
