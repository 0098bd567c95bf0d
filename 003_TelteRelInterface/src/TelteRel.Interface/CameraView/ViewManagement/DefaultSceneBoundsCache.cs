/*
 * Caches scene bounds and recomputes them only after the cache has been marked dirty. View
 * managers call ResetCache when the scene or the data scales change. The next GetBounds call then
 * asks the bounds owner for precise bounds, counting only the items that pass the selector, and
 * keeps the result until the next reset.
 */
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.Data;
using TelteRel.Interface.AxesData;

namespace TelteRel.Interface.CameraView.ViewManagement
{
    public class DefaultSceneBoundsCache : IBoundsCacheReset
    {
        private readonly TelteRel.Interface.AxesData.BoundsSelectorDelegate _selector;
        private readonly IBoundsOwner _boundsOwner;
        private bool _isDirty;
        private Bounds _cachedBounds;

        public DefaultSceneBoundsCache(IBoundsOwner boundsOwner, TelteRel.Interface.AxesData.BoundsSelectorDelegate selector = null)
        {
            _boundsOwner = boundsOwner;
            // Starts dirty, so the first GetBounds call always computes the bounds.
            _isDirty = true;
            if (selector == null)
            {
                // With no selector given, an item counts when its bounds are visible, whatever its
                // own visibility.
                selector = x => x.IsBoundsVisible;
            }
            _selector = selector;
        }

        public void ResetCache()
        {
            _isDirty = true;
        }

        public void GetBounds(in Scales scales, out Bounds bounds)
        {
            // While the cache is clean, the scales argument is ignored. A call with different
            // scales returns the old bounds until ResetCache runs.
            if (_isDirty)
            {
                _boundsOwner.GetBoundsPrecise(in scales, out _cachedBounds, _selector);
                _isDirty = false;
            }

            bounds = _cachedBounds;
        }
    }
}
