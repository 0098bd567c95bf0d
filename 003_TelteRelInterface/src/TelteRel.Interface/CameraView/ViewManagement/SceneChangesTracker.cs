using System.Collections.Generic;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.CameraView.ViewManagement
{
	public class SceneChangesTracker : ISceneChangesTracker
	{
		private readonly ISceneChangesTrackerOptions _options;
		private readonly ISceneChangedHandler _handler;
		private readonly DefaultSceneBoundsCache _boundsCache;

		public bool ResetOnVisibilityChanged { get; set; }

		public SceneChangesTracker(ISceneChangesTrackerOptions options, ISceneChangedHandler handler, DefaultSceneBoundsCache boundsCache)
		{
			_options = options;
			_handler = handler;
			_boundsCache = boundsCache;
		}

		public void OnDataChanged(RenderData renderData)
		{
			OnSceneChanged(_options.ResetOnDataChanged);
		}

		public void OnTransformChanged(RenderData renderData)
		{
			OnSceneChanged(_options.ResetOnDataChanged);
		}

		public void OnVisibilityChanged(RenderData renderData)
		{
			OnSceneChanged(ResetOnVisibilityChanged);
		}

		public void OnIsBoundsVisibleChanged(RenderData renderData)
		{
			OnSceneChanged(_options.ResetOnCollectionChanged);
		}

		public void OnItemAdded(RenderData newItem)
		{
			OnSceneChanged(_options.ResetOnCollectionChanged);
		}

		public void OnItemRemoved(RenderData oldItem)
		{
			OnSceneChanged(_options.ResetOnCollectionChanged);
		}

		public void OnItemsCleared()
		{
			OnSceneChanged(_options.ResetOnCollectionChanged);
		}

		public void OnDataChanged(IReadOnlyList<RenderData> oldItems, IReadOnlyList<RenderData> newItems)
		{
			OnSceneChanged(_options.ResetOnDataSourceChanged);
		}

		private void OnSceneChanged(bool resetView)
		{
			_boundsCache.ResetCache();
			if (resetView)
			{
				_handler.ResetSceneView();
			}
		}
	}
}
