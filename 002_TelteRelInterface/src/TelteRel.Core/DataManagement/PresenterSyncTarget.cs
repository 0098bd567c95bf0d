using System.Collections.Generic;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.CameraView.ViewManagement;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.DataManagement
{
	public class PresenterSyncTarget
	{
		private readonly IEnumerable<ContextView> views;

		private Scales scales;

		internal PresenterSyncTarget(IEnumerable<ContextView> views, AxesSettings axesSettings)
		{
			this.views = views;
			scales = axesSettings.Scales;
			axesSettings.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(AxesSettings.Scales))
				{
					foreach (var view in views)
					{
						view.CurrentViewManager.DataScalesChanged(scales, axesSettings.Scales);
					}
					scales = axesSettings.Scales;
				}
			};
		}

		private IEnumerable<ISceneChangesTracker> GetTrackers()
		{
			foreach (var view in views)
			{
				if (view.ViewManager2D != null)
				{
					yield return view.ViewManager2D.SceneChangesTracker;
				}
				if (view.ViewManager3D != null)
				{
					yield return view.ViewManager3D.SceneChangesTracker;
				}
			}
		}

		public void AddedPresenter(RenderData renderData) => OnItemAdded(renderData);

		public void RemovedPresenter(RenderData renderData) => OnItemRemoved(renderData);

		public void ClearedAndAddedPresenters(IReadOnlyList<RenderData> oldItems, IReadOnlyList<RenderData> newItems)
		{
			foreach (var tracker in GetTrackers())
			{
				tracker.OnDataChanged(oldItems, newItems);
			}
		}

		public void Bypass() => OnItemsCleared();

		public void Invalidate(RenderData renderData)
		{
			foreach (var tracker in GetTrackers())
			{
				tracker.OnDataChanged(renderData);
			}
		}

		public void InvalidateWith2DRedraw(RenderData renderData) => Invalidate(renderData);

		public void InvalidateDataScaleApplicable(RenderData renderData) => Invalidate(renderData);

		public void OnTransformChanged(RenderData renderData)
		{
			foreach (var tracker in GetTrackers())
			{
				tracker.OnTransformChanged(renderData);
			}
		}

		public void OnVisibilityChanged(RenderData renderData)
		{
			foreach (var tracker in GetTrackers())
			{
				tracker.OnVisibilityChanged(renderData);
			}
		}

		public void OnIsBoundsVisibleChanged(RenderData renderData)
		{
			foreach (var tracker in GetTrackers())
			{
				tracker.OnIsBoundsVisibleChanged(renderData);
			}
		}

		public void OnHitTestVisibilityChanged(RenderData renderData)
		{
		}

		public void OnItemAdded(RenderData renderData)
		{
			foreach (var tracker in GetTrackers())
			{
				tracker.OnItemAdded(renderData);
			}
		}

		public void OnItemRemoved(RenderData renderData)
		{
			foreach (var tracker in GetTrackers())
			{
				tracker.OnItemRemoved(renderData);
			}
		}

		public void OnItemsCleared()
		{
			foreach (var tracker in GetTrackers())
			{
				tracker.OnItemsCleared();
			}
		}
	}
}
