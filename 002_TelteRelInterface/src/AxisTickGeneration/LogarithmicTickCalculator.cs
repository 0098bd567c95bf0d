/*
 * Builds the major and minor ticks of a logarithmic axis whose bounds minValue and maxValue are
 * base-10 exponents, so each tick's value is 10 raised to its position in that space. BuildTicks
 * chooses one of three layouts from the desired tick density per decade. Very short ranges get
 * linear steps over the real values. Dense requests get ticks inside each decade. Everything else
 * gets major ticks every whole number of decades with minor ticks between them. Every path maps
 * exponents to an axis fraction through toAxisPosition, which the constructor fixes from the
 * reversal flag.
 */
using System;
using TelteRel.Interface.AxesData;
using System.Collections.Generic;
using TelteRel.Core.AxesRendering.TickCalculation;
using System.Collections.ObjectModel;
using LogTickGeneration;
using LogTickValues;
using TickSequences;

namespace AxisTickGeneration
{
    /// <summary>
    /// Calculates major and minor ticks for an axis with a logarithmic scale.
    /// </summary>
    internal class LogarithmicTickCalculator : AxisTickBase.AxisTickCalculationBase
    {
        /// <summary>
        /// Maps a base-10 exponent to a fraction of the axis length. It is chosen once in the
        /// constructor, so the reversal check is not repeated for each tick.
        /// </summary>
        private readonly Func<double, double> toAxisPosition;

        public LogarithmicTickCalculator(AxisCalculationDescription description)
            : base(description)
        {
            // A reversed axis mirrors the fraction: an exponent equal to minValue maps to 1
            // instead of 0.
            if (this.isReversed)
            {
                toAxisPosition = x => 1 - this.Normalize(x);
            }
            else
            {
                toAxisPosition = x => this.Normalize(x);
            }
        }

        /// <summary>
        /// Linear in exponent space. With minValue 0 and rangeLength 3, the value 100 (exponent 2)
        /// lands at 2/3.
        /// </summary>
        private double Normalize(double value)
        {
            return (value - this.minValue) / this.rangeLength;
        }

        protected override void BuildTicks(out ReadOnlyCollection<MajorTick> majorTicks, out ReadOnlyCollection<MinorTick> minorTicks)
        {
            // The ratio is the desired number of major ticks per decade. Above 3, whole-decade
            // steps cannot meet the request, so ticks are placed inside decades.
            if (this.desiredMajorTickCount / this.rangeLength > 3)
            {
                // Below 0.45 decades, max/min is under 10^0.45 (about 2.8), which is too short for
                // decade offsets, so steps are computed on the real values instead.
                if (this.rangeLength < 0.45)
                {
                    BuildLinearTicks(out majorTicks, out minorTicks);
                }
                else
                {
                    BuildDecadeTicks(out majorTicks, out minorTicks);
                }
            }
            else
            {
                // Here major ticks are a whole number of decades apart, and the same step decides
                // how minor ticks divide each gap.
                var ticksNumberBetweenMainTicks = GetTicksNumberBetweenMainTicks();
                double[] valuesOfMainTicks;
                bool show1;
                LogarithmicScaleCalculateMainTicks(ticksNumberBetweenMainTicks, out valuesOfMainTicks, out show1);
                var formattedMainTicks = this.CreateMajorTicks(valuesOfMainTicks, show1);
                var minorTicksList = this.CreateMinorTicks(valuesOfMainTicks, ticksNumberBetweenMainTicks);
                majorTicks = new ReadOnlyCollection<MajorTick>(formattedMainTicks);
                minorTicks = new ReadOnlyCollection<MinorTick>(minorTicksList);
            }
        }

        private void BuildLinearTicks(out ReadOnlyCollection<MajorTick> majorTicks, out ReadOnlyCollection<MinorTick> minorTicks)
        {
            // The bounds are turned back into real values because the step is chosen in linear
            // space; only the tick positions go through Log10.
            var startPower = Math.Pow(10, this.minValue);
            var endPower = Math.Pow(10, this.maxValue);
            var ticksToGetFragmentation = new CountTicksCalculator(endPower - startPower, this.desiredMajorTickCount, null).GetFragmentationInfo();
            var majorValues = TickSequenceGenerator.CreateAlignedSequence(startPower, ticksToGetFragmentation.MajorStepLength, endPower);
            // The middle-label flag starts from the parity of the first tick's index in step units
            // and then alternates, so a given value keeps its flag when the range shifts. For
            // example, first value 30 with step 10 gives index 3, which is odd, so the flag is
            // false.
            var showMiddleTickCondition = (long)Math.Round(majorValues[0] / ticksToGetFragmentation.MajorStepLength) % 2L == 0L;
            var majorTicksArray = new MajorTick[majorValues.Length];
            for (var i = 0; i < majorValues.Length; i++)
            {
                majorTicksArray[i] = new MajorTick(toAxisPosition(Math.Log10(majorValues[i])), majorValues[i], showMiddleTickCondition);
                showMiddleTickCondition = !showMiddleTickCondition;
            }

            // Minor values use the linear minor step and, like the majors, are positioned by their
            // logarithm.
            var minorValues = TickSequenceGenerator.CreateMinorValues(majorValues, startPower, ticksToGetFragmentation.MinorStepLength, endPower);
            var minorTicksArray = new MinorTick[minorValues.Length];
            for (var i = 0; i < minorValues.Length; i++)
            {
                minorTicksArray[i] = new MinorTick(minorValues[i], toAxisPosition(Math.Log10(minorValues[i])));
            }
            majorTicks = Array.AsReadOnly(majorTicksArray);
            minorTicks = Array.AsReadOnly(minorTicksArray);
        }

        private void BuildDecadeTicks(out ReadOnlyCollection<MajorTick> majorTicks, out ReadOnlyCollection<MinorTick> minorTicks)
        {
            ReadOnlyCollection<LogTick> majorOffsets;
            ReadOnlyCollection<double> minorOffsets;
            // Ticks per decade is the rounded density: 8 ticks over 2 decades gives 4. The factory
            // returns offsets as exponents within one decade.
            LogTickFactory.CreateTicks((int)Math.Round(desiredMajorTickCount / rangeLength), out majorOffsets, out minorOffsets);
            // Decade starts run from floor(min) to ceil(max). With min 0.3 and max 2.7 this gives
            // 0,1,2,3, and the loop visits 0,1,2; the last element only bounds the range and gets
            // no call of its own.
            double[] decades = TickSequenceGenerator.CreateSequence(Math.Floor(minValue), 1, Math.Ceiling(maxValue));
            var majorList = new List<MajorTick>();
            var minorList = new List<MinorTick>();
            for (int i = 0; i < decades.Length - 1; i++)
            {
                AddDecadeTicks(decades[i], majorOffsets, minorOffsets, majorList, minorList);
            }

            minorTicks = minorList.AsReadOnly();
            majorTicks = majorList.AsReadOnly();
        }


        private void AddDecadeTicks(double decade, IEnumerable<LogTick> majorOffsets, IEnumerable<double> minorOffsets, List<MajorTick> majorList, List<MinorTick> minorList)
        {
            // A decade start below minValue, such as 0 when min is 0.3, gets no major tick. Decade
            // starts carry the middle-label flag true, while in-decade majors carry false.
            if (decade >= minValue)
            {
                majorList.Add(new MajorTick(toAxisPosition(decade), Math.Pow(10, decade), true));
            }

            foreach (var item in majorOffsets)
            {
                double num = decade + item.LogValue;
                // The loop stops at the first offset past maxValue, so later offsets in this
                // decade are not examined; offsets below minValue are simply skipped.
                if (num > maxValue)
                {
                    break;
                }

                if (!(num < minValue))
                {
                    var value = toAxisPosition(num);
                    majorList.Add(new MajorTick(value, Math.Pow(10, num), false));
                }
            }

            foreach (var item2 in minorOffsets)
            {
                double value2 = decade + item2;
                // Same cut-off rule as the major offsets above.
                if (value2 > maxValue)
                {
                    break;
                }

                if (!(value2 < minValue))
                {
                    minorList.Add(new MinorTick(Math.Pow(10, value2), toAxisPosition(value2)));
                }
            }
        }

        /// <summary>
        /// Returns the main-tick step in whole decades. When more ticks are wanted than the range
        /// has decades, every decade gets one.
        /// </summary>
        private int GetTicksNumberBetweenMainTicks()
        {
            if (this.desiredMajorTickCount > this.rangeLength)
            {
                return 1;
            }

            // Tries interval counts from 60% to 140% of the desired count. For each count, the
            // ceiling and floor of range/count are candidate steps. The nice step whose tick count
            // (range/step) comes closest to the desired count wins, and ties keep the earlier one.
            // Example: desired 5 over range 20 tries counts 3..7. Count 3 gives step 6 (deviation
            // 1.67), count 4 gives step 5 (deviation 1), and no later nice step beats 1, so the
            // step is 5.
            var minCount = (int)Math.Round((double)(this.desiredMajorTickCount * 0.6));
            var maxCount = (int)Math.Round((double)(this.desiredMajorTickCount * 1.4));
            StepCandidate? best;
            best = null;
            for (int i = minCount; i <= maxCount; i++)
            {
                int ceilStep = (int)Math.Ceiling(this.rangeLength / i);
                int floorStep = (int)Math.Floor(this.rangeLength / i);
                double ceilDeviation = Math.Abs(this.desiredMajorTickCount - this.rangeLength / ceilStep);
                double floorDeviation = Math.Abs(this.desiredMajorTickCount - this.rangeLength / floorStep);
                if (LogarithmicTickCalculator.IsNiceStep(ceilStep) && (!best.HasValue || best.Value.Deviation > ceilDeviation))
                {
                    best = new StepCandidate?(new StepCandidate(ceilStep, ceilDeviation));
                }

                if (LogarithmicTickCalculator.IsNiceStep(floorStep) && (!best.HasValue || best.Value.Deviation > floorDeviation))
                {
                    best = new StepCandidate?(new StepCandidate(floorStep, floorDeviation));
                }
            }

            if (best == null)
            {
                // With no nice candidate, the raw number of decades per tick is rounded down to a
                // multiple of 5 or 3 when large enough. For example, ratio 12.4 gives 10 and 4.5
                // gives 3; at 3 or below, the integer part is used.
                double ratio = this.rangeLength / this.desiredMajorTickCount;
                if (ratio > 5.0)
                {
                    return (int)ratio / 5 * 5;
                }

                if (ratio > 3.0)
                {
                    return (int)ratio / 3 * 3;
                }

                return (int)ratio / 1;
            }

            return best.Value.Step;
        }

        /// <summary>
        /// Gives the number of minor sub-intervals one main step splits into, preferring 5, then 3,
        /// then 2. A step divisible by none of these throws.
        /// </summary>
        private static int GetPartCount(int step)
        {
            if (step % 5 == 0)
            {
                return 5;
            }

            if (step % 3 == 0)
            {
                return 3;
            }

            if (step % 2 == 0)
            {
                return 2;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Values here are exponents. Each label is 10^value, and the middle-label flag alternates
        /// starting from showMiddleValue.
        /// </summary>
        private MajorTick[] CreateMajorTicks(double[] values, bool showMiddleValue)
        {
            var showMiddleTickCondition = showMiddleValue;
            var array = new MajorTick[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                var num = values[i];
                array[i] = new MajorTick(toAxisPosition(num), Math.Pow(10, num), showMiddleTickCondition);
                showMiddleTickCondition = !showMiddleTickCondition;
            }

            return array;
        }

        private void LogarithmicScaleCalculateMainTicks(int tickNumberBetweenMainTicks, out double[] values, out bool showFirst)
        {
            // Main values are exponents placed on multiples of the step.
            values = TickSequenceGenerator.CreateAlignedSequence(this.minValue, tickNumberBetweenMainTicks, this.maxValue);
            // True when the first value's index in steps is even: step 2 with first value 4 gives
            // index 2. values[0] is read, so the sequence must not be empty.
            showFirst = (long)Math.Round(values[0] / (double)tickNumberBetweenMainTicks) % 2L == 0L;
        }

        private List<MinorTick> CreateMinorTicks(double[] mainValues, int ticksNumberBetweenMainTicks)
        {
            var result = new List<MinorTick>();
            // With one-decade steps, minor ticks sit at 2..9 times each decade. The extra decade
            // before the first main value covers the axis below it; positions are not clipped, so
            // some may fall outside 0..1.
            if (ticksNumberBetweenMainTicks == 1)
            {
                AddDecadeMinorTicks(mainValues[0] - 1, result);
                foreach (var item in mainValues)
                {
                    AddDecadeMinorTicks(item, result);
                }

                return result;
            }

            {
                // Each step splits into equal parts of whole decades. Step 6 gives 3 parts of 2
                // decades, so minor ticks sit 2 and 4 decades after each main value; the step
                // before the first main value is covered too.
                int length = GetPartCount(ticksNumberBetweenMainTicks);
                {
                    int num = ticksNumberBetweenMainTicks / length;
                    AddStepMinorTicks(mainValues[0] - ticksNumberBetweenMainTicks, result, length, num);
                    foreach (var item2 in mainValues)
                    {
                        AddStepMinorTicks(item2, result, length, num);
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Adds eight minor ticks per decade, from 2·10^num to 9·10^num.
        /// </summary>
        private void AddDecadeMinorTicks(double num, List<MinorTick> list)
        {
            double[] values = LogarithmicTickCalculator.LogMinorOffsets.Values;
            for (int i = 0; i < values.Length; i++)
            {
                double num2 = num + values[i];
                list.Add(new MinorTick(Math.Pow(10, num2), toAxisPosition(num2)));
            }
        }

        private void AddStepMinorTicks(double num, List<MinorTick> list, int quantityOfPartsInMainTick, int partQuantity)
        {
            // Starting at 1 and stopping before the part count keeps minor ticks off the main
            // ticks.
            for (int i = 1; i < quantityOfPartsInMainTick; i++)
            {
                double num2 = num + i * partQuantity;
                list.Add(new MinorTick(Math.Pow(10, num2), toAxisPosition(num2)));
            }
        }

        /// <summary>
        /// Nice steps are 1, 2 and multiples of 3 or 5. Each one except 1 has a part count in
        /// GetPartCount, and CreateMinorTicks handles 1 separately.
        /// </summary>
        internal static bool IsNiceStep(int step)
        {
            return step == 1 || step % 3 == 0 || step == 2 || step % 5 == 0;
        }
        /// <summary>
        /// A candidate step paired with its distance from the desired tick count;
        /// GetTicksNumberBetweenMainTicks compares these.
        /// </summary>
        private struct StepCandidate
        {
            public readonly double Deviation;
            public readonly int Step;

            public StepCandidate(int step, double deviation)
            {
                this = default(StepCandidate);
                this.Step = step;
                this.Deviation = deviation;
            }
        }

        private static class LogMinorOffsets
        {
            public static readonly double[] Values;

            static LogMinorOffsets()
            {
                // Holds log10 of 2 through 9, the minor marks inside one decade, computed once for
                // the type.
                Values = new double[8];
                for (int i = 0; i < Values.Length; i++)
                {
                    Values[i] = Math.Log10(2 + i);
                }
            }
        }
    }
}
