/*
 * Stores the settings for the default 3D view and creates DefaultViewManager3D. The manager reads
 * the projection plane, inversion flags, aspect ratio and padding when it places the camera.
 * Trackers read the reset flags through the options interface. Resolve gives the manager a bounds
 * cache with the default selector, so items count by bounds visibility alone.
 */
using TelteRel.Interface.AxesData;

namespace TelteRel.Interface.CameraView.ViewManagement
{
    public class DefaultViewManager3DResolver : BaseNotifyProperty, IViewManager3DResolver, ISceneChangesTrackerOptions
    {
        private AspectRatio? _aspectRatio;
        private Projection2DTypes _defaultProjection;
        private bool _isDefaultHorizontalProjectionInverse;
        private bool _isDefaultVerticalProjectionInverse;
        private bool _resetOnCollectionChanged;
        private bool _resetOnDataSourceChanged;
        private bool _resetOnDataChanged;
        private bool _resetOnVisibleBoundsChanged;
        private float _defaultViewPadding;

        /// <summary>
        /// When null, the manager uses unit scale factors. When set, the value at AxisIndex must be
        /// non-null, or building the default view throws InvalidOperationException.
        /// </summary>
        public AspectRatio? AspectRatio
        {
            get { return _aspectRatio; }

            set
            {
                _aspectRatio = value;
            }
        }

        /// <summary>
        /// Decides which data axes map to the screen's horizontal and vertical directions. The
        /// third axis becomes depth.
        /// </summary>
        public Projection2DTypes DefaultProjection
        {
            get { return _defaultProjection; }

            set
            {
                _defaultProjection = value;
            }
        }

        /// <summary>
        /// When true, the horizontal axis is negated, which flips the viewing direction across the
        /// scene.
        /// </summary>
        public bool IsDefaultHorizontalProjectionInverse
        {
            get { return _isDefaultHorizontalProjectionInverse; }

            set
            {
                _isDefaultHorizontalProjectionInverse = value;
            }
        }

        /// <summary>
        /// When true, the up vector points along the negative vertical axis.
        /// </summary>
        public bool IsDefaultVerticalProjectionInverse
        {
            get { return _isDefaultVerticalProjectionInverse; }

            set
            {
                _isDefaultVerticalProjectionInverse = value;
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

        public bool ResetOnDataSourceChanged
        {
            get { return _resetOnDataSourceChanged; }

            set
            {
                _resetOnDataSourceChanged = value;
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

        public bool ResetOnVisibleBoundsChanged
        {
            get { return _resetOnVisibleBoundsChanged; }

            set
            {
                _resetOnVisibleBoundsChanged = value;
            }
        }

        /// <summary>
        /// Multiplies the camera distance as (1 + padding). For example, 0.07 moves the camera 7%
        /// farther back.
        /// </summary>
        public float DefaultViewPadding
        {
            get { return _defaultViewPadding; }

            set
            {
                // At -1 the padded distance becomes zero. Lower values would make it negative, so
                // they are rejected.
                if (value < -1f)
                {
                    throw new System.ArgumentOutOfRangeException("value", "DefaultViewPadding can't be lower than -1.0.");
                }
                _defaultViewPadding = value;
            }
        }

        /// <summary>
        /// Defaults are the XZ projection, resets on collection, data source and data changes, and
        /// 7% padding. Visible-bounds resets and inversions stay off, and there is no aspect ratio.
        /// </summary>
        public DefaultViewManager3DResolver()
        {
            _defaultProjection = Projection2DTypes.XZ;
            _resetOnCollectionChanged = true;
            _resetOnDataSourceChanged = true;
            _resetOnDataChanged = true;
            _defaultViewPadding = 0.07f;
        }

        /// <summary>
        /// Unlike the 2D resolver, this does not enable visibility-change resets. This resolver
        /// acts as the options object.
        /// </summary>
        private ISceneChangesTracker CreateSceneChangesTracker(ISceneChangedHandler handler, DefaultSceneBoundsCache sceneBoundsCache)
        {
            return new SceneChangesTracker(this, handler, sceneBoundsCache);
        }

        IViewManager3D IViewManager3DResolver.Resolve(ContextView view, ViewManagerCreationArgument argument)
        {
            // A null selector falls back to counting items whose bounds are visible.
            var defaultSceneBoundsCache = new DefaultSceneBoundsCache(
                boundsOwner: argument.BoundsOwner,
                selector: null);

            return new DefaultViewManager3D(view, this, argument, defaultSceneBoundsCache, CreateSceneChangesTracker);
        }
    }
}
