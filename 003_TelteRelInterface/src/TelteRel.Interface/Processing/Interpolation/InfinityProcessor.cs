/*
 * Replaces positive and negative infinities in floats and Vector3F values with finite numbers
 * supplied by the caller, leaving NaN and finite values untouched. The single-value overloads work
 * in place through a ref parameter. Each array overload validates its replacements, hands count to
 * TaskProcessingExt.Process, and runs the matching single-value overload over each slice it
 * receives, offset by index. The Vector3F overloads replace either all three components or only
 * one chosen axis.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.Data;
namespace TelteRel.Interface.Processing.Interpolation
{
    public static class InfinityProcessor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceInfinity(ref float value, float negativeReplacement, float positiveReplacement)
        {
            // Negative infinity is checked first. If negativeReplacement were itself +Infinity,
            // the second check would then overwrite it with positiveReplacement; the array
            // overloads reject infinite replacements, so this cannot happen through them.
            if (float.IsNegativeInfinity(value))
            {
                value = negativeReplacement;
            }

            if (float.IsPositiveInfinity(value))
            {
                value = positiveReplacement;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceInfinity(float[] values, int index, int count, float negativeReplacement, float positiveReplacement)
        {
            if (values == null)
            {
                throw new NullReferenceException("Индекс оказлся за границей диапозона.");
            }

            // The slice must satisfy index >= 0, count >= 1 and index + count <= values.Length.
            // For example, a 10-element array accepts index 7 with count 3 but not count 4.
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Индекс оказлся за границей диапозона.");
            }

            if (count <= 0)
            {
                throw new IndexOutOfRangeException("Индекс оказлся за границей диапозона.");
            }

            if (index + count > values.Length)
            {
                throw new IndexOutOfRangeException("Индекс оказлся за границей диапозона.");
            }

            // Infinite or NaN replacements are rejected, because they would put non-finite values
            // back into the data.
            if (float.IsPositiveInfinity(negativeReplacement) ||
                float.IsNegativeInfinity(negativeReplacement) || 
                float.IsNaN(negativeReplacement))
            {
                throw new Exception("Недопустимое значение.");
            }

            if (float.IsPositiveInfinity(positiveReplacement) ||
                float.IsNegativeInfinity(positiveReplacement) ||
                float.IsNaN(positiveReplacement))
            {
                throw new Exception("Недопустимое значение.");
            }

            TaskProcessingExt.Process(count, 2500, (start, startIndex, itemsCount) =>
                {
                    // The callback gets a relative range, shifted by index. With index 10 and a
                    // slice of startIndex 2 and itemsCount 3, the loop processes values[12],
                    // values[13] and values[14].
                    for (var j = startIndex; j < startIndex + itemsCount; j++)
                    {
                        var valueIndex = index + j;
                        ReplaceInfinity(ref values[valueIndex], negativeReplacement, positiveReplacement);
                    }
                });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceInfinity(ref Vector3F value, Vector3F negativeReplacement, Vector3F positiveReplacement)
        {
            // Each component is handled separately, so (-Inf, 5, +Inf) becomes
            // (negativeReplacement.X, 5, positiveReplacement.Z).
            if (float.IsNegativeInfinity(value.X))
            {
                value.X = negativeReplacement.X;
            }

            if (float.IsNegativeInfinity(value.Y))
            {
                value.Y = negativeReplacement.Y;
            }

            if (float.IsNegativeInfinity(value.Z))
            {
                value.Z = negativeReplacement.Z;
            }

            if (float.IsPositiveInfinity(value.X))
            {
                value.X = positiveReplacement.X;
            }

            if (float.IsPositiveInfinity(value.Y))
            {
                value.Y = positiveReplacement.Y;
            }

            if (float.IsPositiveInfinity(value.Z))
            {
                value.Z = positiveReplacement.Z;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceInfinity(Vector3F[] values, int index, int count, Vector3F negativeReplacement, Vector3F positiveReplacement)
        {
            // Only a null array and non-finite replacement components are checked here. An index
            // or count that runs past the array end fails at the array access inside the callback.
            if (values == null)
            {
                throw new NullReferenceException("Индекс оказлся за границей диапозона.");
            }

            // An infinite or NaN component in either replacement vector throws, even on an axis
            // whose values contain no infinity.
            if (float.IsPositiveInfinity(positiveReplacement.X) ||
                float.IsNegativeInfinity(positiveReplacement.X) ||
                float.IsNaN(positiveReplacement.X) ||
                float.IsPositiveInfinity(positiveReplacement.Y) ||
                float.IsNegativeInfinity(positiveReplacement.Y) ||
                float.IsNaN(positiveReplacement.Y) ||
                float.IsPositiveInfinity(positiveReplacement.Z) ||
                float.IsNegativeInfinity(positiveReplacement.Z) ||
                float.IsNaN(positiveReplacement.Z))
            {
                throw new Exception("Недопустимое значение.");
            }

            if (float.IsPositiveInfinity(negativeReplacement.X) ||
                float.IsNegativeInfinity(negativeReplacement.X) ||
                float.IsNaN(negativeReplacement.X) ||
                float.IsPositiveInfinity(negativeReplacement.Y) ||
                float.IsNegativeInfinity(negativeReplacement.Y) ||
                float.IsNaN(negativeReplacement.Y) ||
                float.IsPositiveInfinity(negativeReplacement.Z) ||
                float.IsNegativeInfinity(negativeReplacement.Z) ||
                float.IsNaN(negativeReplacement.Z))
            {
                throw new Exception("Недопустимое значение.");
            }

            // The slicing works the same way as in the float overload, with a different number
            // passed to Process.
            TaskProcessingExt.Process(count, 7500, (start, startIndex, itemsCount) =>
                {
                    for (var j = startIndex; j < startIndex + itemsCount; j++)
                    {
                        var valueIndex = index + j;
                        ReplaceInfinity(ref values[valueIndex], negativeReplacement, positiveReplacement);
                    }
                });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceInfinity(ref Vector3F value, float negativeReplacement, float positiveReplacement, int axisIndex)
        {
            // axisIndex selects the component through the Vector3F indexer. The array overload
            // checks that it lies in the range 0 to 2 before calling this method.
            if (float.IsNegativeInfinity(value[axisIndex]))
            {
                value[axisIndex] = negativeReplacement;
            }

            if (float.IsPositiveInfinity(value[axisIndex]))
            {
                value[axisIndex] = positiveReplacement;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceInfinity(Vector3F[] values, int index, int count, float negativeReplacement, float positiveReplacement, int axisIndex)
        {
            if (values == null)
            {
                throw new NullReferenceException("Индекс оказлся за границей диапозона.");
            }

            if (axisIndex < 0 || axisIndex > 2)
            {
                // The placeholder in the message template is replaced by the parameter name before
                // the exception is thrown.
                throw new Exception("Недопустимый индекс измерения $AxisIndex должен быть в диапозоне 0-2.".Replace("$AxisIndex", "axisIndex"));
            }

            if (float.IsPositiveInfinity(negativeReplacement) ||
                float.IsNegativeInfinity(negativeReplacement) ||
                float.IsNaN(negativeReplacement))
            {
                throw new Exception("Недопустимое значение.");
            }

            if (float.IsPositiveInfinity(positiveReplacement) ||
                float.IsNegativeInfinity(positiveReplacement) ||
                float.IsNaN(positiveReplacement))
            {
                throw new Exception("Недопустимое значение.");
            }

            TaskProcessingExt.Process(count, 2500, 
                (start, startIndex, itemsCount) =>
                {
                    for (var j = startIndex; j < startIndex + itemsCount; j++)
                    {
                        var valueIndex = index + j;
                        // Only the chosen component of each vector is examined, and the other two
                        // keep any infinities they hold. For example, with axisIndex 1, (+Inf,
                        // -Inf, 0) becomes (+Inf, negativeReplacement, 0).
                        ReplaceInfinity(ref values[valueIndex], negativeReplacement, positiveReplacement, axisIndex);
                    }
                });
        }
    }
}
