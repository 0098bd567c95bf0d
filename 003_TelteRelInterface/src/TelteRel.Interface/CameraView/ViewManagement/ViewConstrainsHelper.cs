/*
 * Clamps the horizontal and vertical ranges of a viewport to per-axis constraints while enforcing
 * a minimum visible width. The viewport is flattened to 2D bounds, each visible axis is corrected
 * against the constraint at its axis index, and the result is written back through GetFrom2D,
 * leaving the depth axis as it was.
 */
namespace TelteRel.Interface.CameraView.ViewManagement
{
    using Data;

    using System;
    using System.Runtime.CompilerServices;

    internal class ViewConstrainsHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CorrectByConstrains(ref Vector3<ViewConstrains> constrains, ref Viewport viewport, ref Vector3F? viewportForSave)
        {
            var bounds = viewport.GetBounds2D();
            var leftBottom = bounds.Item1;
            var rightTop = bounds.Item2;

            // When viewportForSave is given, it is indexed by the same axis index and supplies the
            // width to preserve on that axis.
            CorrectRange(ref leftBottom.X, ref rightTop.X, viewportForSave?[viewport.HorizontalIndex], constrains[viewport.HorizontalIndex]);
            CorrectRange(ref leftBottom.Y, ref rightTop.Y, viewportForSave?[viewport.VerticalIndex], constrains[viewport.VerticalIndex]);

            viewport = viewport.GetFrom2D(leftBottom, rightTop);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CorrectRange(ref float min, ref float max, float? minDelta, ViewConstrains constrains)
        {
            // The required width is the saved width, capped at the constraint span when both ends
            // are set and raised to MinViewDeltaAbs if that is larger. Without a saved width it is
            // MinViewDeltaAbs alone, which may be null, and then no minimum applies.
            if (minDelta.HasValue)
            {
                if (constrains.Min.HasValue && constrains.Max.HasValue)
                {
                    minDelta = Math.Min(constrains.Max.Value - constrains.Min.Value, minDelta.Value);
                }

                if (minDelta.Value < constrains.MinViewDeltaAbs)
                {
                    minDelta = constrains.MinViewDeltaAbs;
                }
            }
            else
            {
                minDelta = constrains.MinViewDeltaAbs;
            }

            // Each end is clamped on its own, so the range can come out narrower than before.
            if (constrains.Min.HasValue)
            {
                min = Math.Max(min, constrains.Min.Value);
            }

            if (constrains.Max.HasValue)
            {
                max = Math.Min(max, constrains.Max.Value);
            }

            // If clamping left the range too narrow, it grows back to minDelta around its centre
            // and is then shifted inside the bound it crosses, the lower bound checked first. For
            // example, with bounds [0, 10], a saved width of 2 and a range panned to [9, 11]:
            // clamping gives [9, 10], regrowing gives [8.5, 10.5], and a shift of 0.5 gives [8,
            // 10].
            if (minDelta.HasValue && max - min < minDelta.Value)
            {
                double center = (max + min) / 2f;
                double newMin = center - minDelta.Value / 2f;
                double newMax = center + minDelta.Value / 2f;

                if (constrains.Min.HasValue && newMin < constrains.Min.Value)
                {
                    double shift = constrains.Min.Value - newMin;
                    newMin += shift;
                    newMax += shift;
                }
                else if (constrains.Max.HasValue && newMax > constrains.Max.Value)
                {
                    double shift = newMax - constrains.Max.Value;
                    newMin -= shift;
                    newMax -= shift;
                }

                min = (float)newMin;
                max = (float)newMax;
            }
        }
    }
}
