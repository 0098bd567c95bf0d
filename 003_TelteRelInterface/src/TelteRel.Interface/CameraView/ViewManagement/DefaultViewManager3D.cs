/*
 * Places the 3D camera so the scene's bounds fit the screen. SetupDefaultView reads cached bounds
 * at the current 3D data scales and derives per-axis scale factors from the resolver's aspect
 * ratio. It then sets up the view from the resolver's projection plane, inversion flags and
 * padding, and hands a view description plus the factors to the camera. Activation and data scale
 * changes clear the bounds cache before asking the context view for a default view, so the next
 * bounds read recomputes them. The change tracker shares the same cache.
 */
using System;

using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView.ViewManagement
{
    public class DefaultViewManager3D : IViewManager3D, IViewManager, ICoreChangesHandler, ISceneChangedHandler
    {
        private readonly ContextView _contextView;
        private readonly DefaultViewManager3DResolver _resolver;
        private readonly IDataScalingOwner _dataScalingOwner;
        private readonly DefaultSceneBoundsCache _boundsCache;
        private readonly ISceneChangesTracker _sceneChangesTracker;
        public ISceneChangesTracker SceneChangesTracker
        {
            get { return _sceneChangesTracker; }
        }

        /// <summary>
        /// The tracker is built last, from this handler and the very cache this manager reads, so
        /// resets triggered through it affect SetupDefaultView.
        /// </summary>
        internal DefaultViewManager3D(ContextView contextView, DefaultViewManager3DResolver defaultViewManager3DResolver, ViewManagerCreationArgument viewManagerCreationArgument, DefaultSceneBoundsCache sceneBoundsCache, Func<ISceneChangedHandler, DefaultSceneBoundsCache, ISceneChangesTracker> resolver)
        {
            _contextView = contextView;
            _resolver = defaultViewManager3DResolver;
            _dataScalingOwner = viewManagerCreationArgument.DataScalingOwner;
            _boundsCache = sceneBoundsCache;
            _sceneChangesTracker = resolver((ISceneChangedHandler)this, sceneBoundsCache);
        }

        void ISceneChangedHandler.ResetSceneView()
        {
            _contextView.RequestForSetDefaultView();
        }

        void IViewManager.ViewManagerActivated()
        {
            _boundsCache.ResetCache();
            _contextView.RequestForSetDefaultView();
        }

        void IViewManager.UpdateViewRatio()
        {
        }

        public void DataScalesChanged(Scales oldScales, Scales newScales)
        {
            _boundsCache.ResetCache();
            _contextView.RequestForSetDefaultView();
        }

        public void SetupDefaultView(float screenRationWidthDevByH)
        {
            Bounds bounds;
            _boundsCache.GetBounds(_dataScalingOwner.DataScales3, out bounds);
            ApplyDefaultView(screenRationWidthDevByH, bounds);
        }

        /// <summary>
        /// Scales each axis so its extent relative to the base axis matches the ratio. For example,
        /// with AxisIndex 0, Values (1, null, 2) and size (10, 5, 4), Z gets 2/1*(10/4)=5 and Y
        /// gets 1, giving factors (1,1,5). The scaled size is then (10,5,20), and Z is twice X.
        /// </summary>
        private static Vector3F GetScaleFactors(AspectRatio? aspectRatio, Bounds bounds)
        {
            if (aspectRatio.HasValue)
            {
                var ratio = aspectRatio.Value;
                var baseValue = ratio.Values[ratio.AxisIndex];

                if (baseValue.HasValue)
                {
                    var factors = new Vector3F();
                    factors[ratio.AxisIndex] = 1f;
                    var size = bounds.GetSize();
                    var baseRatio = baseValue.Value;
                    var baseSize = size[ratio.AxisIndex];

                    // A base axis at or below this tiny threshold counts as empty, so no axis is
                    // scaled.
                    if (baseSize <= 1.401e-42f)
                    {
                        factors = new Vector3F(1, 1, 1);
                    }
                    else
                    {
                        for (var index = 0; index < 3; index++)
                        {
                            if (index != ratio.AxisIndex)
                            {
                                var nullable = ratio.Values[index];
                                // A missing ratio or a near-empty axis leaves that axis unscaled.
                                if (nullable != null && size[index] > 1.401e-42f)
                                {
                                    factors[index] = nullable.Value / baseRatio * (baseSize / size[index]);
                                }
                                else
                                {
                                    factors[index] = 1;
                                }
                            }
                        }
                    }

                    return factors;
                }

                // Reached when the base axis has no ratio value.
                throw new InvalidOperationException();
            }

            // Without an aspect ratio every factor is 1.
            return new Vector3F(1);
        }

        private void ApplyDefaultView(float screenRatio, Bounds bounds)
        {
            var projectionInfo = ProjectionHelper.GetProjectionInfo(_resolver.DefaultProjection);
            var horizontalIndex = projectionInfo.HorizontalIndex;
            var verticalIndex = projectionInfo.VerticalIndex;
            // Axis indices 0, 1 and 2 sum to 3, so this gives the remaining axis. For example,
            // horizontal 0 and vertical 2 leave depth 1.
            var depthIndex = 3 - verticalIndex - horizontalIndex;
            var horizontalSign = _resolver.IsDefaultHorizontalProjectionInverse ? -1 : 1;
            var verticalSign = _resolver.IsDefaultVerticalProjectionInverse ? -1 : 1;
            var scaleFactors = GetScaleFactors(_resolver.AspectRatio, bounds);
            var scaledSize = bounds.GetSize() * scaleFactors;
            var depthSize = scaledSize[depthIndex];
            var scaledMax = bounds.Max * scaleFactors;
            var scaledMin = bounds.Min * scaleFactors;
            var center = (scaledMax + scaledMin) / 2;
            float halfHeight;

            if (float.IsNaN(screenRatio))
            {
                halfHeight = scaledSize[verticalIndex];
            }
            else
            {
                // Picks the larger of the width needed for the screen ratio and the vertical size.
                // For example, a scaled width of 20, height 5 and ratio 2 give max(10,5)/2=5.
                halfHeight = Math.Max(scaledSize[horizontalIndex] / screenRatio, scaledSize[verticalIndex]) / 2;
            }

            // The distance at which halfHeight fills half the vertical field of view, enlarged by
            // the padding. With the default 0.07 it is 7% farther.
            var distance = (float)(halfHeight / Math.Tan(_contextView.Camera3D.FieldOfViewVertical / 2d)) * (1f + _resolver.DefaultViewPadding);
            var up = new Vector3F();
            up[verticalIndex] = verticalSign;
            var target = center;
            // Crossing the up axis with the horizontal axis yields the depth direction. Adding
            // half the depth extent keeps the eye in front of the scene's near face, not its
            // center.
            var offset = (distance + depthSize / 2) * Vector3F.Cross(up, new Vector3F
            {
                [horizontalIndex] = horizontalSign
            });
            var eye = target - offset;
            // Target, eye and up are computed in scaled space and divided back into data space.
            // The camera also receives the factors themselves.
            var inverseScale = new Vector3F(
                1f / scaleFactors.X,
                1f / scaleFactors.Y,
                1f / scaleFactors.Z);
            var viewInfo = new ScaledViewInfo(
                target * inverseScale,
                eye * inverseScale,
                up * inverseScale);
            _contextView.Camera3D.ApplyViewInfo(viewInfo, scaleFactors);
        }
    }
}
