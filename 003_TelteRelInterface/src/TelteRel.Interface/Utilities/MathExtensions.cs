/*
 * Numeric helpers: rounding conversions between float, double, int and long, axis scaling between
 * linear, square-root and base-10 log spaces, linear interpolation, and ceiling division. Scale
 * and Unscale are inverses for each DataScale, and the Vector3F overloads apply them per axis with
 * each axis's own scale.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.Data;
using JetBrains.Annotations;

namespace TelteRel.Interface.Utilities {
    [PublicAPI]
    public static class MathExt {
        public const float PiFloat = (float) Math.PI;
        public const float HalfPiFloat = (float) (Math.PI / 2);
        /// <summary>
        /// Multiply degrees by this to get radians; DegreesInRadian converts back.
        /// </summary>
        public const double RadiansInDegree = Math.PI / 180;
        public const double DegreesInRadian = 180 / Math.PI;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBit(this int number, int bitNumber) {
            // Returns the bit as 0 or 1, while BitHelper.IsBitEnabled returns a bool.
            return (number >> bitNumber) & 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Scale(this int value, float scalingCoefficient) {
            // Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            // The rounding functions here without a MidpointRounding argument follow that rule.
            return (int) Math.Round(value * scalingCoefficient);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RoundToInt(this float value) {
            return (int) Math.Round(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RoundUpToInt(this float value) {
            return (int) Math.Ceiling(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RoundDownToInt(this float value) {
            return (int) Math.Floor(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Round(this float value) {
            return (float) Math.Round(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float RoundUp(this float value) {
            return (float) Math.Ceiling(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RoundToInt(this double value) {
            return (int) Math.Round(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RoundDownToInt(this double value) {
            return (int) Math.Floor(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RoundUpToInt(this double value) {
            return (int) Math.Ceiling(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RoundToInt(this double value, MidpointRounding rounding) {
            // This overload exposes the midpoint rule; for example, AwayFromZero turns 2.5 into 3.
            return (int) Math.Round(value, rounding);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int FloorToInt(this double value) {
            return (int) Math.Floor(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long RoundToLong(this double value) {
            return (long) Math.Round(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3F Scale(this Vector3F point, in Scales scales) {
            // Each coordinate uses the scale of its own axis, so one point can mix linear and
            // logarithmic axes.
            return new Vector3F(Scale(point.X, scales.X), Scale(point.Y, scales.Y), Scale(point.Z, scales.Z));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3F Unscale(this Vector3F point, in Scales scales) {
            return new Vector3F(Unscale(point.X, scales.X), Unscale(point.Y, scales.Y), Unscale(point.Z, scales.Z));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Scale(this float value, DataScale dataScales) {
            if (dataScales == DataScale.Linear) {
                return value;
            } else if (dataScales == DataScale.Sqrt) {
                // Negative inputs give NaN. In the log branch, zero gives negative infinity and
                // negatives give NaN.
                return (float) Math.Sqrt(value);
            } else if (dataScales == DataScale.Log) {
                return (float) Math.Log10(value);
            } else {
                // Any DataScale other than these three throws, both here and in Unscale.
                throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Unscale(this float value, DataScale dataScales) {
            if (dataScales == DataScale.Linear) {
                return value;
            } else if (dataScales == DataScale.Sqrt) {
                // Each branch inverts the matching Scale branch: with Log, 100 scales to 2 and 2
                // unscales to 100.
                return value * value;
            } else if (dataScales == DataScale.Log) {
                return (float) Math.Pow(10d, value);
            } else {
                throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetRelative(float start, float stop, float relativePosition) {
            // Position 0 gives start and 1 gives stop; start 10, stop 20 and position 0.25 give
            // 12.5. Positions outside 0 to 1 extrapolate.
            return start + (stop - start) * relativePosition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Lerp(float xa, float xb, float ya, float yb, float x) {
            // A zero-width source range would divide by zero, so ya is returned instead.
            if (xa == xb) {
                return ya;
            }
            // Maps x from the range xa to xb onto ya to yb; xa 0, xb 10, ya 100, yb 200 and x 5
            // give 150.
            return (ya + (yb - ya) * (x - xa) / (xb - xa));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Square(this float value) {
            return value * value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBiggerOrEqualMultiplier(int value, int divisor) {
            // Ceiling division for positive values: 10 and 4 give 9 / 4 + 1 = 3, while 8 and 4
            // give 2. A value of 0 gives 1, since -1 / divisor truncates to 0.
            return (value - 1) / divisor + 1;
        }
    }
}
