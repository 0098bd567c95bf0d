/*
 * Orthographic 2D camera that looks at the data along one axis. The corners of its viewport
 * rectangle set the two visible axes, and the projection name follows them. Changes are reported
 * through callbacks the caller supplies: viewChanging before a UI edit, viewChanged after an edit,
 * viewValid before the viewport is read, and one more callback on SetViewport. GetTransform builds
 * look-at and orthographic matrices from the viewport, taking the eye distance and clip planes
 * from the scene bounds' extent along the depth axis.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView
{
    public class Camera2D : BaseCamera
    {
        private readonly PresentationTracker _presentation;

        private readonly Action<bool> _viewChanged;
        private readonly Action _viewChanging;
        private readonly Action _viewValid;
        /// <summary>
        /// Invoked by SetViewport; it is supplied as the constructor's abortDefaultView.
        /// </summary>
        private readonly Action _view2d;

        private Viewport _viewport;
        private ScaledViewInfo _2DViewInfo;
        private Projection2DTypes _projection;

        public Projection2DTypes Projection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _projection; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the current value raises nothing.
                if (_projection == value)
                    return;

                _projection = value;
                // Rebuilds the viewport for the new projection and keeps its corners.
                assertProjection();

                raiseViewChanged(true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Camera2D(
            PresentationTracker presentationTracker,
            Action<bool> viewChanged,
            Action viewChanging,
            Action viewValidDelegate,
            Action abortDefaultView)
        {
            _projection = Projection2DTypes.XZ;

            _presentation = presentationTracker;
            _viewChanged = viewChanged;
            _view2d = abortDefaultView;
            _viewChanging = viewChanging;
            _viewValid = viewValidDelegate;

            // Must run after the delegates are stored, because assertProjection invokes
            // _viewValid.
            assertProjection();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void assertProjection()
        {
            _viewValid();
            _viewport = new Viewport(_projection, _viewport.LeftBottom, _viewport.RightTop);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void updateProjection()
        {
            // Axis indices 0, 1 and 2 map to 'X', 'Y' and 'Z', so horizontal 0 and vertical 2 give
            // the name "XZ".
            var a = (char)('X' + _viewport.HorizontalIndex);
            var b = (char)('X' + _viewport.VerticalIndex);

            // If the name is not a Projection2DTypes member, TryParse leaves _projection at its
            // default value.
            Enum.TryParse(new string(new[] { a, b }), out _projection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetTransform(
            float screenRatioWDevByH,
            ref Bounds bounds,
            out Matrix4F viewTransform,
            ref Matrix4F normalTransform,
            out float nearPlane,
            out float farPlane)
        {
            var viewport = GetViewport();
            var size = bounds.GetSize();

            // Half the bounds' extent along the depth axis, floored at 1e-6 so a flat scene still
            // has a depth range. A depth extent of 10 gives 5, a far plane of 10.75, a near plane
            // of 0.25 and an eye 5.5 from the center.
            var circumRadius = Math.Max(size[viewport.DepthIndex], 1e-6f) / 2;
            var viewRadius = 2.15f * circumRadius;

            var rayNearPlane = 0.05f * circumRadius;

            var at = viewport.GetCenter();

            // The product is NaN or infinite when any center component is, or when the product
            // overflows. In that case every output is NaN, and normalTransform is never written.
            var det = at.X * at.Y * at.Z;
            if (float.IsNaN(det) || float.IsInfinity(det))
            {
                nearPlane = float.NaN;
                farPlane = float.NaN;
                viewTransform = float.NaN * Matrix4F.Identity;
                return;
            }

            // The look-at target keeps the viewport center on the visible axes but takes the scene
            // center on the depth axis.
            at[_viewport.DepthIndex] = bounds.GetCenter()[_viewport.DepthIndex];
            var eye = at + circumRadius * 1.1f * getLookDirection(in viewport);

            // Absolute extents are used because a flipped viewport has a negative width or height.
            var size2 = (viewport.RightTop - viewport.LeftBottom).GetAbs();
            var transform = Matrix4D.LookAtRH(eye, at, viewport.GetLookUp());
            var projection = Matrix4D.OrthoRH(
                size2[viewport.HorizontalIndex],
                size2[viewport.VerticalIndex],
                rayNearPlane,
                viewRadius);

            var view = transform * projection;

            Matrix4D.ToMatrix4F(ref view, out viewTransform);
            nearPlane = rayNearPlane;
            farPlane = viewRadius;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Vector3F getLookDirection(in Viewport viewport)
        {
            var diff = viewport.RightTop - viewport.LeftBottom;
            // Flipping exactly one visible axis reverses the look direction. A zero extent gives
            // sign 0 and therefore a zero vector.
            float sign = Math.Sign(diff[viewport.VerticalIndex] * diff[viewport.HorizontalIndex]);
            return sign * InitialLookDelta[viewport.HorizontalIndex, viewport.VerticalIndex];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetViewport(Viewport viewport)
        {
            _view2d();
            // A non-UI change: no viewChanging is raised, and viewChanged receives true.
            PropertyChanged(viewport, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PropertyChanged(Viewport value, bool fromUi)
        {
            // UI edits announce the change first and then report viewChanged(false); other edits
            // report true.
            if (fromUi)
            {
                raiseViewChanging();
            }

            _viewport = value;
            updateProjection();

            raiseViewChanged(!fromUi);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Viewport GetViewport()
        {
            _viewValid();
            return _viewport;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Projection2DInfo GetProjectionInfo()
        {
            return ProjectionHelper.GetProjectionInfo(_projection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SynchronizeWith(Camera2D sourceCamera, ref SynchronizationOptions synchronizationOptions, Synch2DAxesFlag synchAxes)
        {
            if (synchronizationOptions.Synch2DProjection)
            {
                // Assigned through the property, so the setter rebuilds the viewport and raises
                // viewChanged.
                if (_projection != sourceCamera._projection)
                {
                    Projection = sourceCamera._projection;
                }
            }

            var sourceViewport = sourceCamera.GetViewport();
            // applyViewport raises no events itself; TryRaiseChanged follows it.
            applyViewport(sourceViewport, synchAxes, synchronizationOptions.CameraPositionOffset);

            _presentation.TryRaiseChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void applyViewport(Viewport sourceViewport, Synch2DAxesFlag synchAxes, Vector3F offsetPosition)
        {
            AxesSelection selection;
            selection.Axes = synchAxes;

            var leftBottom = sourceViewport.LeftBottom + offsetPosition;
            var rightTop = sourceViewport.RightTop + offsetPosition;

            var current = _viewport.LeftBottom;
            var flagged = _viewport.RightTop;

            // Only axes in synchAxes are copied. With X alone, both corners take the shifted
            // source X and keep their own Y and Z.
            checkAndRewriteNumber(ref current, in leftBottom, ref selection);
            checkAndRewriteNumber(ref flagged, in rightTop, ref selection);

            // updateProjection is not called here, so _projection stays unchanged.
            _viewport = new Viewport(_projection, current, flagged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitProjection(ref ProjectionTransaction transaction)
        {
            raiseViewChanging();
            _projection = transaction.Projection;

            assertProjection();

            // The transaction's viewport replaces the one assertProjection just rebuilt, and the
            // projection comes from the transaction rather than being derived from the corners.
            _viewport = transaction.Viewport;
            raiseViewChanged(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseViewChanged(bool dataChanged)
        {
            _viewChanged(dataChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseViewChanging()
        {
            _viewChanging();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ref ScaledViewInfo GetViewInfo()
        {
            // The info is rebuilt into a field and returned by reference, so the next call
            // overwrites what an earlier caller holds.
            _2DViewInfo = new ScaledViewInfo(_viewport.GetCenter(), _viewport.GetCenter() + getLookDirection(in _viewport), _viewport.GetLookUp());
            return ref _2DViewInfo;
        }

        /// <summary>
        /// Indexed as [horizontal axis, vertical axis]. The diagonal, where both indices name the
        /// same axis, is zero.
        /// </summary>
        private static readonly Vector3F[,] InitialLookDelta = {
            {
                new Vector3F(0, 0, 0),
                new Vector3F(0, 0, 1),
                new Vector3F(0, -1, 0)
            },
            {
                new Vector3F(0, 0, -1),
                new Vector3F(0, 0, 0),
                new Vector3F(1, 0, 0)
            },
            {
                new Vector3F(0, 1, 0),
                new Vector3F(-1, 0, 0),
                new Vector3F(0, 0, 0)
            }
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void checkAndRewriteNumber(ref Vector3F a, in Vector3F source, ref AxesSelection s)
        {
            // Each flag is tested on its own, so any combination of X, Y and Z can be copied.
            if ((s.Axes & Synch2DAxesFlag.X) == Synch2DAxesFlag.X)
            {
                a.X = source.X;
            }

            if ((s.Axes & Synch2DAxesFlag.Y) == Synch2DAxesFlag.Y)
            {
                a.Y = source.Y;
            }

            if ((s.Axes & Synch2DAxesFlag.Z) == Synch2DAxesFlag.Z)
            {
                a.Z = source.Z;
            }
        }

        /// <summary>
        /// Snapshot of a camera's projection and viewport, consumed by InitProjection. Reading the
        /// viewport runs that camera's _viewValid.
        /// </summary>
        internal struct ProjectionTransaction
        {
            public readonly Projection2DTypes Projection;
            public Viewport Viewport;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ProjectionTransaction(Camera2D a)
            {
                this.Projection = a.Projection;
                this.Viewport = a.GetViewport();
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private struct AxesSelection
        {
            public Synch2DAxesFlag Axes;
        }
    }
}
