/*
 * Shared base for managers that edit the 2D camera viewport. It turns scene bounds into a
 * viewport, widens degenerate axis ranges and clamps viewports against the constraints held in the
 * view options. Derived classes call UpdateConstrains to replace those constraints from a viewport
 * and CorrectByConstrains to enforce them, so both methods read and write the same options object.
 */
namespace TelteRel.Interface.CameraView.ViewManagement
{
    using Data;

    using System;
    using System.Runtime.CompilerServices;

    public abstract class BaseInteractionManager
    {
        private readonly BaseViewOptions baseViewOptions;

        protected readonly ContextView ContextView;

        protected readonly Camera2D Camera2D;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BaseInteractionManager(ContextView contextView, BaseViewOptions baseViewOptions)
        {
            this.ContextView = contextView;
            this.baseViewOptions = baseViewOptions;
            this.Camera2D = contextView.Camera2D;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CorrectByConstrains(ref Viewport viewport, Vector3F? viewportForSave)
        {
            // The constraints are read into a local first because the helper takes them by ref.
            var viewConstrainsVector3 = this.baseViewOptions.Constrains;
            ViewConstrainsHelper.CorrectByConstrains(ref viewConstrainsVector3, ref viewport, ref viewportForSave);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryCorrectViewportRange(ref (float, float) range)
        {
            // Ranges narrower than this are widened: each end moves outward by 0.1% of its
            // magnitude, or by half the threshold if it is exactly zero. For example (5, 5)
            // becomes (4.995, 5.005), and (0, 0) becomes (-5E-07, 5E-07).
            const float minRange = 1E-06F;
            if (range.Item2 - range.Item1 < minRange)
            {
                range.Item1 -= GetRangeExtension(range.Item1);
                range.Item2 += GetRangeExtension(range.Item2);
                return true;
            }

            return false;

            float GetRangeExtension(float num)
            {
                if (num.Equals(0F))
                {
                    return minRange / 2;
                }

                return Math.Abs(num) * 0.001F;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Viewport GetViewportFromBounds(ref Bounds bounds)
        {
            // Bounds whose X minimum exceeds the X maximum hold no data and yield a viewport with
            // both corners at zero.
            if (bounds.Min.X > bounds.Max.X) return new Viewport(this.Camera2D.Projection, default(Vector3F), default(Vector3F));

            var leftBottom = bounds.Min;
            var rightTop = bounds.Max;
            // All three axes, depth included, go through the widening, so no axis of the result
            // has zero extent.
            for (int i = 0; i < 3; i++)
            {
                var range = (bounds.Min[i], bounds.Max[i]);
                if (this.TryCorrectViewportRange(ref range))
                {
                    leftBottom[i] = range.Item1;
                    rightTop[i] = range.Item2;
                }
            }

            return new Viewport(Camera2D.Projection, leftBottom, rightTop);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateConstrains(in Viewport viewport)
        {
            var leftBottom = viewport.LeftBottom;
            var rightTop = viewport.RightTop;
            // Each axis gets a constraint range from the viewport corners, with a null third
            // argument; an infinite corner becomes null, which leaves that side unbounded when
            // CorrectRange clamps.
            this.baseViewOptions.Constrains = new Vector3<ViewConstrains>(
                new ViewConstrains(ConvertNaNValues(leftBottom.X), ConvertNaNValues(rightTop.X), null),
                new ViewConstrains(ConvertNaNValues(leftBottom.Y), ConvertNaNValues(rightTop.Y), null),
                new ViewConstrains(ConvertNaNValues(leftBottom.Z), ConvertNaNValues(rightTop.Z), null));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float? ConvertNaNValues(float val)
        {
            // Only infinities map to null; finite values and NaN are returned unchanged.
            if (float.IsInfinity(val))
            {
                return null;
            }

            return val;
        }
    }
}
