/*
 * Holds per-output state: a ContextView, a selection rectangle, a presentation tracker, the
 * renderer and the view area info. The view area info is produced while the ContextView is built,
 * through a ViewManagerArgumentFactory. The context also converts pixel or clip-space positions
 * into data coordinates by scaling them across the 2D camera's viewport bounds. SnapshotContext
 * adds reading the rendered image back into main memory.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using ChartRendering;
using JetBrains.Annotations;
using ReadbackRendering;
using ScalingContracts;
using ViewArea;
using ViewSetup;

namespace TelteRel.Core.DataManagement
{
    /// <summary>
    /// Provides access to a <see cref="ContextView"/>. Also provides access to the interaction logic, and can convert
    /// pixel coordinates into datapoints if the DataScaling is initialized for this <see cref="RenderingContext"/>.
    /// </summary>
    public class RenderingContext : IDisposable, IObjectScaling
    {
        internal readonly ViewAreaInfo resultInfoSource;

        internal readonly DataPresentationCore dataPresentation;

        [NotNull]
        internal readonly ChartRendererBase renderTargetManager;

        /// <summary>
        /// Provides access to the view for manipulation
        /// </summary>
        public readonly ContextView View;

        /// <summary>
        /// Used for retrieving and tracking the current presentation
        /// </summary>
        public readonly PresentationTracker PresentationTracker;

        /// <summary>
        /// Dynamic selection rectangle used for indicating a selection process.
        /// </summary>
        public readonly SelectionRectangle SelectionRectangle;

        [NotNull]
        public IRenderingOptions RenderingOptions
        {
            // The renderer itself serves as the rendering options object.
            [MethodImpl(MethodImplOptions.NoInlining)] get => renderTargetManager;
        }

        [NotNull]
        public IResultInfo ResultInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => resultInfoSource;
        }


        /// <summary>
        /// Starts at 1, and only the setter below changes it.
        /// </summary>
        private float _objectScaling = 1.0f;

        public float ObjectScaling
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _objectScaling;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                // Setting the current value again is ignored, so it raises no change notification.
                if (value == _objectScaling) return;
                _objectScaling = value;
                PresentationTracker.TryRaiseChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            DrawingContextFactory.Release(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2F GetDataCoordinate2D(Vector2F pixelLocation)
        {
            // The pixel is turned into a 0-to-1 fraction of the data area, with Y flipped because
            // pixel Y grows downward. For example, area Left 10, Top 20, Width 100, Height 50 and
            // pixel (60, 30) give x = 50/100 = 0.5 and y = (50 - 10)/50 = 0.8. A zero width or
            // height makes the float division give infinity or NaN.
            var dataArea = ResultInfo.GetResultDataArea();
            return ViewTransformUtil(new Vector2F(
                (pixelLocation.X - dataArea.Left) / dataArea.Width,
                (dataArea.Height - (pixelLocation.Y - dataArea.Top)) / dataArea.Height));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Vector2F MapFromClipSpace(Vector2F normalized)
        {
            // Maps clip-space coordinates from the range -1 to 1 onto 0 to 1 before the viewport
            // transform. For example, -1 becomes 0, 0 becomes 0.5 and 1 becomes 1.
            return ViewTransformUtil((normalized + new Vector2F(1.0f)) / 2.0f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Vector2F ViewTransformUtil(Vector2F vector)
        {
            // Interpolates linearly on each axis from Item1 to Item2. For example, bounds (0,0) to
            // (200,100) and the fraction (0.5, 0.8) give (100, 80).
            var viewport = View.Camera2D.GetViewport();

            var bounds = viewport.GetBounds2D();

            return bounds.Item1 + new Vector2F((bounds.Item2.X - bounds.Item1.X) * vector.X, (bounds.Item2.Y - bounds.Item1.Y) * vector.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal RenderingContext(
            DataPresentationCore dataPresentationCore,
            [NotNull] ChartRendererBase renderTargetManager,
            PresentationTracker presentationTracker)
        {
            dataPresentation = dataPresentationCore;
            this.renderTargetManager = renderTargetManager;
            PresentationTracker = presentationTracker;

            // Changes to the selection rectangle redraw through the same tracker.
            SelectionRectangle = new SelectionRectangle(presentationTracker.TryRaiseChanged);

            // The context passes itself as the object-scaling source, so ObjectScaling changes
            // reach the view area built from this factory.
            var viewMarginsInitializer = new ViewManagerArgumentFactory(
                dataPresentationCore.AxesSettings,
                this,
                this.renderTargetManager,
                dataPresentationCore.BoundsOwner,
                dataPresentationCore,
                dataPresentationCore.DataSourceTracker);

            View = new ContextView(presentationTracker, viewMarginsInitializer);
            // CreatedViewArea is set only by the factory's Create, so this reads null unless
            // ContextView construction called Create.
            resultInfoSource = viewMarginsInitializer.CreatedViewArea;
        }
    }

    [PublicAPI]
    public class SnapshotContext : RenderingContext
    {
        [NotNull]
        private readonly ReadbackRenderer _readbackRenderer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SnapshotContext(DataPresentationCore dataPresentationCore, [NotNull] ReadbackRenderer renderTargetManager, [NotNull] PresentationTracker presentationTracker) : base(dataPresentationCore, renderTargetManager, presentationTracker)
        {
            // Keeps a typed reference so readback can call GetTextureData without casting the base
            // renderer field.
            _readbackRenderer = renderTargetManager;
        }

        /// <summary>
        /// Fetches the rendering result of rendering target in main memory.
        /// </summary>
        /// <returns>The rendering result in main memory.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BinaryTextureData GetRenderTargetData() => _readbackRenderer.GetTextureData();
    }
}
