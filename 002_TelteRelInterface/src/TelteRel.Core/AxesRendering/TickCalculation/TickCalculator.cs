/*
 * Static entry points that turn an AxisCalculationDescription into tick values. Linear and
 * logarithmic ticks are handed to calculator objects built from the description. Square-root ticks
 * first square the range ends, then run a logarithmic calculator on the result. Angle ticks are
 * spaced in units of π and then scaled back to radians.
 */
using TelteRel.Interface.AxesData;
using LinearAxes;
using System;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591 // Потерян комментарий XML для открытого видимого типа или члена

namespace TelteRel.Core.AxesRendering.TickCalculation
{
    public static class TickCalculator
    {
        /// <summary>
        /// Calculate tick positions and labels for account data diapason
        /// </summary>
        /// <param name="description"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TickResult GetLinearTicks(AxisCalculationDescription description)
        {
            LinearTickCalculation b = new LinearTickCalculation(description);
            return b.CalculateTicks();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TickResult GetSqrtTicks(AxisCalculationDescription description)
        {
            LogarithmicAxes.LogarithmicTickCalculation b = new LogarithmicAxes.LogarithmicTickCalculation(ToSquaredDescription(description));
            return b.CalculateTicks();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AxisCalculationDescription ToSquaredDescription(AxisCalculationDescription description)
        {
            // The ends are sorted so the squaring below does not depend on axis direction; the
            // direction is restored at the end.
            double num = Math.Min(description.InitialStart, description.InitialStop);
            double num2 = Math.Max(description.InitialStart, description.InitialStop);
            double item;
            double item2;
            if (num < 0.0)
            {
                if (num2 < 0.0)
                {
                    // Both ends negative: the squares keep the sign, so -5..-1 becomes item -1 and
                    // item2 -25.
                    item = 0.0 - num2 * num2;
                    item2 = 0.0 - num * num;
                }
                else
                {
                    item = num2 * num2;
                    // Range straddles zero: the lower end is scaled by the same ratio as the upper
                    // end, so -2..3 gives item 9 and item2 -2/3*9 = -6, not -4.
                    item2 = num / num2 * item;
                }
            }
            else
            {
                item = num2 * num2;
                item2 = num * num;
            }

            // An increasing axis gets the smaller squared value as its start; otherwise the ends
            // are swapped. Tick options and units count pass through unchanged.
            if (description.InitialStop > description.InitialStart)
            {
                return new AxisCalculationDescription(description.TickCalculationOptions, item2, item, description.UnitsCount);
            }

            return new AxisCalculationDescription(description.TickCalculationOptions, item, item2, description.UnitsCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TickResult GetLogTicks(AxisCalculationDescription description)
        {
            AxisTickGeneration.LogarithmicTickCalculator b = new AxisTickGeneration.LogarithmicTickCalculator(description);
            return b.CalculateTicks();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] GetAngles(AxisCalculationDescription description)
        {
            // Dividing by π lets the spacing calculator pick round steps in units of π. UnitsCount
            // is rounded to an int for it.
            TickStepping.SpacingCalculator p = new TickStepping.SpacingCalculator(description.InitialStart / Math.PI, description.InitialStop / Math.PI, (int)Math.Round((double)description.UnitsCount));
            double[] array = p.GetTickValues();
            for (int i = 0; i < array.Length; i++)
            {
                array[i] *= Math.PI;
            }

            double[] array2;
            // This is an exact floating-point comparison. For a range 0..2π that yields 0, π/2,
            // ..., 2π, the last tick coincides with the first on the circle and is dropped,
            // leaving 0..3π/2.
            if (array[0] + (Math.PI * 2.0) == array[array.Length - 1])
            {
                array2 = new double[array.Length - 1];
                Array.Copy(array, array2, array.Length - 1);
            }
            else
            {
                array2 = array;
            }
            return array2;
        }
    }
}
