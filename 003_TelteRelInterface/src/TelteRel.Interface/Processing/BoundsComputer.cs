/*
 * Computes the axis-aligned bounds of the points in one slice of an array whose coordinates along
 * a chosen axis are sorted, keeping only the points that lie between two axis values.
 * GetBoundaryIndex binary-searches the slice for each value and handles both ascending and
 * descending order. The public method then merges one Bounds per point, from the lower to the
 * higher of the two indices found, into a default Bounds.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using JetBrains.Annotations;

namespace TelteRel.Interface.Processing {
    [PublicAPI]
    public static class BoundsComputer {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bounds GetBoundsOfAxisOrderedPoints(Vector3F[] positions, int index, int count, int axisIndex, float @from, float to) {
            var result = Bounds.GetDefault();
            // An empty slice returns the default Bounds before any search, so the searches never
            // read past an empty range.
            if (count == 0) {
                return result;
            }

            var t0 = GetBoundaryIndex(positions, index, count, axisIndex, from);
            // The second search starts at t0 and covers only the rest of the original slice.
            var t1 = GetBoundaryIndex(positions, t0, count - (t0 - index), axisIndex, to);

            // Taking min and max lets from and to arrive in either order, and lets the array be
            // sorted either way.
            var start = Math.Min(t0, t1);
            var end = Math.Max(t0, t1);
            for (var i = start; i <= end; i++) {
                var bounds = new Bounds(positions[i]);
                result.Merge(ref bounds);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static int GetBoundaryIndex(Vector3F[] a, int p, int size, int axisIdx, float k) {
            var found = false;
            var left = p;
            var right = left + size - 1;
            var m = -1;
            // The sort direction comes from comparing the slice's end values. Equal ends,
            // including a one-point slice, take the descending branch, which returns p.
            if (a[p + size - 1][axisIdx] - a[p][axisIdx] > 0) {
                // Values outside the slice's range clamp to the first or last index instead of
                // searching.
                if (a[p][axisIdx] >= k) return p;
                if (a[p + size - 1][axisIdx] <= k) return p + size - 1;
                while (!found && left <= right) {
                    m = (left + right) / 2;

                    if (a[m][axisIdx] < k)
                        left = m + 1;
                    else if (a[m][axisIdx] > k)
                        right = m - 1;
                    else
                        found = true;
                }
            } else {
                if (a[p][axisIdx] <= k) return p;
                if (a[p + size - 1][axisIdx] >= k) return p + size - 1;
                while (!found && left <= right) {
                    m = (left + right) / 2;

                    if (a[m][axisIdx] > k) {
                        left = m + 1;
                    } else if (a[m][axisIdx] < k) {
                        right = m - 1;
                    } else {
                        found = true;
                    }
                }
            }
            // With no exact match, m is the last midpoint probed, which sits next to where k would
            // fall.
            return m;
        }
    }
}
