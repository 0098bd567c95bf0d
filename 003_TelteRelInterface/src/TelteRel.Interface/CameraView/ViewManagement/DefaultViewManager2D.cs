/*
 * Drives the 2D camera for the default interactions: fitting the scene, wheel and rectangle zoom,
 * panning, per-axis reset and reacting to changes of data scale. Most operations read the current
 * viewport from Camera2D, transform it with View2DHelper, clamp it with the inherited constraint
 * correction, apply the fixed unit ratio from the options and write it back with SetViewport. The
 * default view is computed from bounds kept in a DefaultSceneBoundsCache, which is reset when the
 * manager is activated or the data scales change. The constructor passes the instance to a
 * resolver that builds the scene changes tracker, which can call back into ResetSceneView.
 */
namespace TelteRel.Interface.CameraView.ViewManagement
{
    using AxesData.Common;
    using Data;
    using Utilities;
    using System;
    using System.Runtime.CompilerServices;

    public class DefaultViewManager2D : BaseInteractionManager, IViewManager2D, IViewManager, ICoreChangesHandler, IDefaultInteractionController, ISceneChangedHandler
    {
        private readonly DefaultViewManager2DResolver mViewOptions;
        private readonly DefaultSceneBoundsCache mDefaultSceneBoundsCache;
        private readonly IDataScalingOwner mDataScalingOwner;
        private readonly IScreenRatioInfo mScreenRatioInfo;

        private readonly ISceneChangesTracker mSceneChangesTracker;
        public ISceneChangesTracker SceneChangesTracker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.mSceneChangesTracker;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultViewManager2D(ContextView view, DefaultViewManager2DResolver viewOptions,
            ViewManagerCreationArgument viewManagerCreationArgument, DefaultSceneBoundsCache baseSceneBoundsCache,
            Func<ISceneChangedHandler, ViewManagerCreationArgument, DefaultSceneBoundsCache, ISceneChangesTracker> resolver) : base(view, viewOptions)
        {
            this.mDataScalingOwner = viewManagerCreationArgument.DataScalingOwner;
            this.mScreenRatioInfo = viewManagerCreationArgument.ScreenRatioInfo;

            this.mViewOptions = viewOptions;
            this.mDefaultSceneBoundsCache = baseSceneBoundsCache;
            
            // This runs last because the resolver receives this instance as its
            // ISceneChangedHandler, so every field is already assigned when it is handed out.
            this.mSceneChangesTracker = resolver.Invoke(this, viewManagerCreationArgument, baseSceneBoundsCache);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ISceneChangedHandler.ResetSceneView()
        {
            this.ContextView.RequestForSetDefaultView();
        }

        #region IViewManager

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IViewManager.UpdateViewRatio()
        {
            var viewport = this.ContextView.Camera2D.GetViewport();
            View2DHelper.ApplyFixedUnitRatio(ref viewport, this.mViewOptions.FixedUnitRatio, this.mScreenRatioInfo);
            this.ContextView.Camera2D.SetViewport(viewport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IViewManager.ViewManagerActivated()
        {
            // The cache is cleared before the request so that SetupDefaultView does not reuse
            // bounds from before activation.
            this.mDefaultSceneBoundsCache.ResetCache();
            this.ContextView.RequestForSetDefaultView();
        }
        #endregion

        #region ICoreChangesHandler

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICoreChangesHandler.DataScalesChanged(Data.Scales oldScales, Data.Scales newScales)
        {
            var dataScaling = newScales;
            this.mDefaultSceneBoundsCache.ResetCache();
            // While the context view reports that its view still requires calculation, only the
            // cache reset happens and the viewport is left as it is.
            if (this.ContextView.ViewRequiresCalculation)
                return;

            if (this.mViewOptions.ResetToDefaultAfterDataScaleChanged)
            {
                this.ContextView.RequestForSetDefaultView();
                return;
            }

            // Each corner is unscaled with the old scales and then scaled with the new ones, so
            // the viewport keeps covering the same data range under the new scaling.
            var baseViewport = this.Camera2D.GetViewport();
            var right = MathExt.Scale(MathExt.Unscale(baseViewport.RightTop, in oldScales), in dataScaling);
            // Non-finite coordinates are patched axis by axis by AdjustNaNValue, according to the
            // new scale of that axis.
            AdjustNaNValues(ref right);
            var left = MathExt.Scale(MathExt.Unscale(baseViewport.LeftBottom, in oldScales), in dataScaling);
            AdjustNaNValues(ref left);
            
            // The new Viewport is built from the old one with only the corners replaced; no
            // constraint or unit-ratio step follows on this path.
            this.Camera2D.SetViewport(new Viewport(in baseViewport, left, right));

            void AdjustNaNValues(ref Vector3F vector)
            {
                AdjustNaNValue(ref vector.X, dataScaling.X);
                AdjustNaNValue(ref vector.Y, dataScaling.Y);
                AdjustNaNValue(ref vector.Z, dataScaling.Z);
            }
        }
        #endregion

        #region IViewManager2D

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IViewManager2D.SetupDefaultView()
        {
            // Bounds come from the cache for the current data scales, then GetViewportFromBounds
            // widens any degenerate axis.
            this.mDefaultSceneBoundsCache.GetBounds(in this.mDataScalingOwner.DataScales3, out var bounds);
            var viewport = this.GetViewportFromBounds(ref bounds);

            // Paddings are applied before the optional constraint update, so the padded view is
            // what becomes the constraint.
            viewport = View2DHelper.GetCorrectedByPaddings(viewport, this.mViewOptions.DefaultViewPaddings);
            // When this option is set, the padded default viewport becomes the new constraints, so
            // the correction below finds it already in range, and later interactions are clamped
            // to it on each finite side.
            if (this.mViewOptions.ApplyConstrainsAfterByDefaultData)
            {
                this.UpdateConstrains(in viewport);
            }

            this.CorrectByConstrains(ref viewport, null);
            View2DHelper.ApplyFixedUnitRatio(ref viewport, this.mViewOptions.FixedUnitRatio, this.mScreenRatioInfo);
            this.Camera2D.SetViewport(viewport);
        }
        #endregion

        #region IDefaultInteractionController

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDefaultInteractionController.ZoomByWheel(Vector2F zoomSigns, Vector2F relativeFromZero)
        {
            var viewport = this.ContextView.Camera2D.GetViewport();
            if (View2DHelper.IsUnitRatioFixed(this.mViewOptions.FixedUnitRatio, viewport))
            {
                // With a fixed unit ratio, an anchor above 1, or below 0 while the sign is 1, is
                // moved to the centre and takes the other axis's sign, so both axes zoom together.
                // The vertical axis is checked first and the horizontal one only if the vertical
                // was left alone. For example, signs (-1, 1) with anchor (0.3, -0.2) become signs
                // (-1, -1) with anchor (0.3, 0.5).
                if (relativeFromZero.Y > 1 || (relativeFromZero.Y < 0 && zoomSigns.Y == 1))
                {
                    relativeFromZero.Y = 0.5F;
                    zoomSigns.Y = zoomSigns.X;
                }
                else if (relativeFromZero.X > 1 || (relativeFromZero.X < 0 && zoomSigns.X == 1))
                {
                    relativeFromZero.X = 0.5F;
                    zoomSigns.X = zoomSigns.Y;
                }
            }

            View2DHelper.ZoomByCoeff(ref viewport, zoomSigns, relativeFromZero);
            this.CorrectByConstrains(ref viewport, null);
            View2DHelper.ApplyFixedUnitRatio(ref viewport, this.mViewOptions.FixedUnitRatio, this.mScreenRatioInfo);
            this.ContextView.Camera2D.SetViewport(viewport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDefaultInteractionController.MoveViewport(in Vector2F delta)
        {
            var viewport = this.ContextView.Camera2D.GetViewport();

            // The size before the move is passed on, so when a pan reaches a bound the constraint
            // correction keeps this width and height instead of shrinking the view.
            Vector3F? viewportForSave = viewport.RightTop - viewport.LeftBottom;
            
            View2DHelper.MoveViewport(ref viewport, delta);
            this.CorrectByConstrains(ref viewport, viewportForSave);
            // Unlike the zoom paths, no fixed-unit-ratio step is applied after a pan.
            this.ContextView.Camera2D.SetViewport(viewport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDefaultInteractionController.ZoomByRectangle(Vector2F leftBottom, in Vector2F rightTop)
        {
            var viewport = this.Camera2D.GetViewport();
            View2DHelper.ZoomByRectangle(ref viewport, leftBottom, rightTop);
            this.CorrectByConstrains(ref viewport, null);
            View2DHelper.ApplyFixedUnitRatio(ref viewport, this.mViewOptions.FixedUnitRatio, this.mScreenRatioInfo);
            this.ContextView.Camera2D.SetViewport(viewport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDefaultInteractionController.SetDefaultViewHorizontal()
        {
            // The current 2D bounds are kept so that their vertical range can be put back after
            // the default view is requested.
            var verticalBounds = this.Camera2D.GetViewport().GetBounds2D();
            this.ContextView.RequestForSetDefaultView();
            // The viewport is read again after the request, so this relies on the default view
            // already being set on the camera at this point.
            var viewport = this.Camera2D.GetViewport();
            var bounds = viewport.GetBounds2D();
            // Only the horizontal range comes from the default view; the vertical range returns to
            // what it was before.
            bounds.Item2.Y = verticalBounds.Item2.Y;
            bounds.Item1.Y = verticalBounds.Item1.Y;
            viewport = viewport.GetFrom2D(bounds.Item1, bounds.Item2);
            this.CorrectByConstrains(ref viewport, null);
            View2DHelper.ApplyFixedUnitRatio(ref viewport, this.mViewOptions.FixedUnitRatio, this.mScreenRatioInfo);
            this.Camera2D.SetViewport(viewport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDefaultInteractionController.SetDefaultViewVertical()
        {
            // The current 2D bounds are kept so that their horizontal range can be put back after
            // the default view is requested.
            var horizontalBounds = this.Camera2D.GetViewport().GetBounds2D();
            this.ContextView.RequestForSetDefaultView();
            var viewport = this.Camera2D.GetViewport();
            var viewportBounds = viewport.GetBounds2D();
            // The horizontal range is restored here, so only the vertical axis is reset to the
            // default view.
            viewportBounds.Item2.X = horizontalBounds.Item2.X;
            viewportBounds.Item1.X = horizontalBounds.Item1.X;
            viewport = viewport.GetFrom2D(viewportBounds.Item1, viewportBounds.Item2);
            this.CorrectByConstrains(ref viewport, null);
            View2DHelper.ApplyFixedUnitRatio(ref viewport, this.mViewOptions.FixedUnitRatio, this.mScreenRatioInfo);
            this.Camera2D.SetViewport(viewport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDefaultInteractionController.SetDefaultView()
        {
            this.ContextView.RequestForSetDefaultView();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AdjustNaNValue(ref float value, DataScale scaling)
        {
            // Only the Sqrt and Log scales are patched; any other scale leaves the value
            // unchanged. Under Sqrt a NaN becomes 0, and under Log a NaN or negative infinity
            // becomes -31, so the corner stays finite.
            if (scaling == DataScale.Sqrt)
            {
                if (float.IsNaN(value))
                {
                    value = 0;
                }
            }
            else if (scaling == DataScale.Log)
            {
                if (float.IsNaN(value) || float.IsNegativeInfinity(value))
                {
                    value = -31;
                }
            }
        }
    }
}
