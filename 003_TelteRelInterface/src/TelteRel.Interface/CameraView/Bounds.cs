/*
 * Axis-aligned 3D box held as a Min and a Max corner. The default value is inverted (Min at
 * float.MaxValue, Max at float.MinValue), and IsFastInvalidAlongOneAxis detects that state
 * cheaply. TransformBounds maps a box through a matrix by transforming all eight corners and
 * taking their extremes again.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView
{
    public struct Bounds
    {
        /// <summary>
        /// Min lies above Max on every axis, so this box contains no point until bounds are merged
        /// into it.
        /// </summary>
        private static readonly Bounds DefaultBounds = new Bounds(new Vector3F(float.MaxValue), new Vector3F(float.MinValue));

        public Vector3F Min;
        public Vector3F Max;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bounds(Vector3F position)
        {
            Min = position;
            Max = position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Bounds(Vector3F min, Vector3F max)
        {
            Min = min;
            Max = max;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F GetCenter()
        {
            return (Max + Min) / 2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F GetSize()
        {
            return Max - Min;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bounds GetDefault()
        {
            return DefaultBounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Merge(ref Bounds bounds)
        {
            Min.PullMinValues(ref bounds.Min);
            Max.PullMaxValues(ref bounds.Max);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TransformBounds(ref Bounds bounds, ref Matrix4F transform)
        {
            // Copies are kept because FillMinMax overwrites bounds.Min and bounds.Max before the
            // loop reads the original corners.
            var min = bounds.Min;
            var max = bounds.Max;
            var pos0 = bounds.Min * transform;
            var pos1 = bounds.Max * transform;

            Vector3F.FillMinMax(ref pos0, ref pos1, out bounds.Min, out bounds.Max);
            // Corners 0 (all Min) and 7 (all Max) are handled above. Bits 0, 1 and 2 of i pick Max
            // for X, Y and Z, so i = 5 (binary 101) gives (max.X, min.Y, max.Z).
            for (int i = 1; i < 7; i++)
            {
                var corner = new Vector3F((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z) * transform;
                bounds.Min.PullMinValues(ref corner);
                bounds.Max.PullMaxValues(ref corner);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetBoundsWithoutComparison(ref Vector3F min, ref Vector3F max, out Bounds result)
        {
            // min and max are stored as given, without being put in order.
            result = new Bounds(min, max);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsFastInvalidAlongOneAxis()
        {
            // Tests X only. This is true for the default box and for any box whose X range is
            // inverted.
            return Min.X > Max.X;
        }
    }
}
