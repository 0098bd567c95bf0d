/*
 * Accumulates per-axis extents of a point set in four vectors: the overall max, the overall min,
 * the smallest non-negative value and the smallest strictly positive value. Points enter through
 * MergePoint, which filters the two special minima by sign. Merge combines sets that are already
 * filtered, and MergeTo feeds one axis into a OneAxisBounds. GetBounds turns the set into a
 * Bounds, one axis scale at a time: it uses the plain min for linear axes, the non-negative min
 * under square root and the positive min under log10, so neither transform gets a value outside
 * its domain as its lower end.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView
{
    /// <summary>
    /// Four 12-byte vectors sit at fixed offsets with max first, which gives the 48 bytes of
    /// SizeOfData.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct BoundsSet
    {
        public const int SizeOfData = 48;

        [FieldOffset(0)]
        private Vector3F _max;

        [FieldOffset(12)]
        private Vector3F _min;

        [FieldOffset(24)]
        private Vector3F _positiveMin;

        [FieldOffset(36)]
        private Vector3F _nonNegativeMin;

        public Vector3F Max
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _max; }
        }

        public Vector3F Min
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _min; }
        }

        public Vector3F PositiveMin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _positiveMin; }
        }

        public Vector3F NonNegativeMin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nonNegativeMin; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoundsSet(Vector3F max, Vector3F min, Vector3F positiveMin, Vector3F nonNegativeMin)
        {
            _max = max;
            _min = min;
            _positiveMin = positiveMin;
            _nonNegativeMin = nonNegativeMin;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetBounds(in Scales scales, out Bounds result)
        {
            Vector3F min = new Vector3F();
            Vector3F max = new Vector3F();

            // Each axis is resolved on its own, so one call can mix linear, square-root and log
            // scales.
            select(scales.X, 0, out min.X, out max.X);
            select(scales.Y, 1, out min.Y, out max.Y);
            select(scales.Z, 2, out min.Z, out max.Z);

            Bounds.GetBoundsWithoutComparison(ref min, ref max, out result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F Get_LINEAR_Center()
        {
            // Linear midpoint of min and max; the axis scale plays no part.
            return (Max + _min) / 2f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Merge(ref BoundsSet newBounds)
        {
            // The other set's minima are already sign-filtered, so they are combined with a plain
            // minimum instead of the filtering that MergePoint uses.
            this.Merge(
                ref newBounds._max, 
                ref newBounds._min, 
                ref newBounds._nonNegativeMin, 
                ref newBounds._positiveMin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Merge(
            ref Vector3F newMax,
            ref Vector3F newMin,
            ref Vector3F newNonNegativeMin,
            ref Vector3F newPositiveMin
            )
        {
            mergeMax(ref _max, ref newMax);
            mergeMin(ref _min, ref newMin);
            mergeMin(ref _nonNegativeMin, ref newNonNegativeMin);
            mergeMin(ref _positiveMin, ref newPositiveMin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void select(DataScale dataScale, int i, out float min, out float max)
        {
            if (dataScale == DataScale.Linear)
            {
                min = _min[i];
                max = _max[i];
                return;
            }

            if (dataScale == DataScale.Sqrt)
            {
                // Square root needs non-negative input, so the lower end is the smallest
                // non-negative value. With nonNegativeMin 4 and max 9, the axis spans 2 to 3.
                var negativeMin = _nonNegativeMin[i];
                var negativeMax = _max[i];

                // Default исключения.
                if (negativeMin == float.MaxValue)
                    negativeMin = float.NaN;
                if (negativeMax < 0)
                    negativeMax = float.NaN;

                negativeMin = (float)Math.Sqrt(negativeMin);
                negativeMax = (float)Math.Sqrt(negativeMax);

                // If only one end is NaN it takes the other end's value. If both are NaN, as when
                // every point is negative, the axis collapses to 0..0.
                missBoth(ref negativeMin, ref negativeMax);

                min = negativeMin;
                max = negativeMax;
                return;
            }

            if (dataScale == DataScale.Log)
            {
                // Log10 needs positive input, so the lower end is the smallest positive value.
                // With positiveMin 0.01 and max 1000, the axis spans -2 to 3.
                var negativeMin = _positiveMin[i];
                var negativeMax = _max[i];

                // Default исключения.
                if (negativeMin == float.MaxValue)
                    negativeMin = float.NaN;
                // Zero is excluded too, because log10(0) is negative infinity rather than NaN and
                // would pass through missBoth.
                if (negativeMax <= 0)
                    negativeMax = float.NaN;

                negativeMin = (float)Math.Log10(negativeMin);
                negativeMax = (float)Math.Log10(negativeMax);

                missBoth(ref negativeMin, ref negativeMax);

                min = negativeMin;
                max = negativeMax;
                return;
            }

            // Any DataScale other than Linear, Sqrt and Log is rejected here.
            throw new ArgumentOutOfRangeException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MergePoint(Vector3F point)
        {
            mergeMax(ref _max, ref point);
            mergeMin(ref _min, ref point);
            // mergeMin2 keeps only values >= 0 and mergeMin3 only values > 0. A point at 0
            // therefore lowers nonNegativeMin but leaves positiveMin unchanged.
            mergeMin2(ref _nonNegativeMin, ref point);
            mergeMin3(ref _positiveMin, ref point);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MergeTo(ref OneAxisBounds bounds, int axisInex)
        {
            // OneAxisBounds takes min, max, non-negative min and positive min, in that order.
            var x = new OneAxisBounds(_min[axisInex], _max[axisInex], _nonNegativeMin[axisInex], _positiveMin[axisInex]);
            bounds.Merge(in x);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mergeMin3(ref Vector3F a, ref Vector3F b)
        {
            mergeMin3(ref a.X, b.X);
            mergeMin3(ref a.Y, b.Y);
            mergeMin3(ref a.Z, b.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mergeMin2(ref Vector3F a, ref Vector3F b)
        {
            mergeMin2(ref a.X, b.X);
            mergeMin2(ref a.Y, b.Y);
            mergeMin2(ref a.Z, b.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mergeMin(ref Vector3F a, ref Vector3F b)
        {
            // A NaN in either operand gives NaN here, whereas the sign-filtered merges skip NaN.
            a.X = Math.Min(a.X, b.X);
            a.Y = Math.Min(a.Y, b.Y);
            a.Z = Math.Min(a.Z, b.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mergeMax(ref Vector3F a, ref Vector3F b)
        {
            a.X = Math.Max(a.X, b.X);
            a.Y = Math.Max(a.Y, b.Y);
            a.Z = Math.Max(a.Z, b.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundsSet GetInvalidBounds()
        {
            // Neutral start: the minima are at float.MaxValue and the max at float.MinValue, so
            // the first merged point replaces them. This differs from default(BoundsSet), whose
            // fields are all zero.
            return new BoundsSet()
            {
                _min = new Vector3F(float.MaxValue),
                _max = new Vector3F(float.MinValue),
                _positiveMin = new Vector3F(float.MaxValue),
                _nonNegativeMin = new Vector3F(float.MaxValue)
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Prints min before max, which is the reverse of the field layout.
            return $"[{_min}, {Max}, {_nonNegativeMin}, {_positiveMin}]";
        }

        /// <summary>
        /// Fills a NaN end of a transformed range from the other end, or sets both ends to 0 when
        /// neither is a number, so no NaN leaves this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void missBoth(ref float negativeMin, ref float negativeMax)
        {
            if (float.IsNaN(negativeMin))
            {
                if (float.IsNaN(negativeMax))
                {
                    negativeMax = negativeMin = 0;
                }
                else
                {
                    negativeMin = negativeMax;
                }

                return;
            }

            if (float.IsNaN(negativeMax))
            {
                negativeMax = negativeMin;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void mergeMin3(ref float a, float b)
        {
            // NaN fails both comparisons and is skipped.
            if (b > 0 && b < a)
            {
                a = b;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void mergeMin2(ref float a, float b)
        {
            // Works like the float mergeMin3 but also admits zero; its result feeds the
            // square-root scale.
            if (b >= 0 && b < a)
            {
                a = b;
            }
        }
    }
}
