/*
 * Configures and creates the default 2D view manager. The resolver carries the base view options,
 * reset flags and a fixed unit ratio, and it also acts as the options object read by scene change
 * trackers. Resolve builds a bounds cache that counts only items that are both visible and have
 * visible bounds. It then passes that cache, the resolver itself and a tracker factory to
 * DefaultViewManager2D, which calls the factory to get its change tracker.
 */
using TelteRel.Interface.AxesData;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.CameraView.ViewManagement
{
    public class DefaultViewManager2DResolver : BaseViewOptions, IViewManager2DResolver, ISceneChangesTrackerOptions
    {
        private bool _resetOnDataSourceChanged;
        private bool _resetOnCollectionChanged;
        private bool _resetOnDataChanged;
        private bool _applyConstrainsAfterByDefaultData;
        private bool _resetToDefaultAfterDataScaleChanged;
        /// <summary>
        /// Optional ratio per axis. The resolver only stores it, and the manager it hands this
        /// object to reads it.
        /// </summary>
        private Vector3<float?> _fixedUnitRatio;

        public bool ResetOnDataSourceChanged
        {
            get { return _resetOnDataSourceChanged; }
            set
            {
                _resetOnDataSourceChanged = value;
            }
        }
        public bool ResetOnCollectionChanged
        {
            get { return _resetOnCollectionChanged; }

            set
            {
                _resetOnCollectionChanged = value;
            }
        }
        public bool ResetOnDataChanged
        {
            get { return _resetOnDataChanged; }

            set
            {
                _resetOnDataChanged = value;
            }
        }

        public bool ApplyConstrainsAfterByDefaultData
        {
            get { return _applyConstrainsAfterByDefaultData; }

            set
            {
                _applyConstrainsAfterByDefaultData = value;
            }
        }

        public bool ResetToDefaultAfterDataScaleChanged
        {
            get { return _resetToDefaultAfterDataScaleChanged; }

            set
            {
                _resetToDefaultAfterDataScaleChanged = value;
            }
        }

        public Vector3<float?> FixedUnitRatio
        {
            get { return _fixedUnitRatio; }

            set
            {
                _fixedUnitRatio = value;
            }
        }

        /// <summary>
        /// Data source, collection and data changes reset the view by default. The other flags stay
        /// false and FixedUnitRatio keeps its default.
        /// </summary>
        public DefaultViewManager2DResolver()
        {
            _resetOnDataSourceChanged = true;
            _resetOnCollectionChanged = true;
            _resetOnDataChanged = true;
        }

        /// <summary>
        /// Passes this resolver as the tracker options, so the reset flags above control it. This
        /// tracker also resets on visibility changes, unlike the one built by the 3D resolver.
        /// </summary>
        private ISceneChangesTracker CreateSceneChangesTracker(ISceneChangedHandler handler, ViewManagerCreationArgument argument, DefaultSceneBoundsCache sceneBoundsCache)
        {
            return new SceneChangesTracker(this, handler, sceneBoundsCache)
            {
                ResetOnVisibilityChanged = true,
            };
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through
        /// IViewManager2DResolver. Each call creates a fresh bounds cache and manager.
        /// </summary>
        IViewManager2D IViewManager2DResolver.Resolve(ContextView view, ViewManagerCreationArgument argument)
        {
            var defaultSceneBoundsCache = new DefaultSceneBoundsCache(
                boundsOwner: argument.BoundsOwner,
                selector: x => x.IsVisible && x.IsBoundsVisible);

            return new DefaultViewManager2D(view, this, argument, defaultSceneBoundsCache, CreateSceneChangesTracker);
        }
    }
}
