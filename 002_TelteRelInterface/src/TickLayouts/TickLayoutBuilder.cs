/*
 * Lays out major and minor ticks over a target segment, from a precomputed step choice or from an
 * explicit separation. Build first generates the major values and colours them by step parity. It
 * then derives minor values either from the separation split into a detected number of parts or
 * from the step choice's minor step.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TelteRel.Interface.AxesData;
using TelteRel.Core.AxesRendering.TickCalculation;
using TickSequences;

namespace TickLayouts
{
	internal static class TickLayoutBuilder
	{
		private static readonly ReadOnlyCollection<MajorTick> EmptyMajorTicks = new ReadOnlyCollection<MajorTick>(new MajorTick[0]);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Build(out ReadOnlyCollection<MajorTick> majorTicks, out ReadOnlyCollection<MinorTick> minorTicks, double axisMin, double targetSegmentLength, FragmentationInfo caf, double min, Func<double, double> calcLocalCoord, float? maxSeparationsFromPixelWidth, int desiredMajorTicksCount)
		{
			// An explicit separation overrides the major step, but the colour parity below still
			// divides by caf.MajorStepLength.
			double[] majorValues = CreateMajorValues(axisMin, maxSeparationsFromPixelWidth ?? caf.MajorStepLength, targetSegmentLength, min);
			if (majorValues.Length == 0)
			{
				majorTicks = EmptyMajorTicks;
			}
			else
			{
				bool startsFromWhiteColor = (long)Math.Round((majorValues[0] - min) / caf.MajorStepLength) % 2 == 0;
				majorTicks = TickSequenceGenerator.CreateMajorTicks(majorValues, calcLocalCoord, startsFromWhiteColor);
			}
			if (maxSeparationsFromPixelWidth.HasValue)
			{
				int? segmentsCount = DetectMinorSegmentsCount(maxSeparationsFromPixelWidth.Value);
				if (segmentsCount.HasValue)
				{
					// The minor step is computed in float. For example, a separation of 250 split
					// into 5 gives 50.
					float minorStepLength = maxSeparationsFromPixelWidth.Value / segmentsCount.Value;
					double[] values = TickSequenceGenerator.CreateMinorValues(majorValues, axisMin, minorStepLength, targetSegmentLength);
					minorTicks = TickSequenceGenerator.CreateMinorTicks(values, calcLocalCoord);
				}
				else
				{
					minorTicks = new ReadOnlyCollection<MinorTick>(new MinorTick[0]);
				}
			}
			else
			{
				double[] values2 = TickSequenceGenerator.CreateMinorValues(majorValues, axisMin, caf.MinorStepLength, targetSegmentLength);
				minorTicks = TickSequenceGenerator.CreateMinorTicks(values2, calcLocalCoord);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int? DetectMinorSegmentsCount(float n)
		{
			// Scales n into the range 10 to 100 by tens and requires the result to be whole within
			// about 1e-5. It then returns 10, 5 or 2 by divisibility. For example, 250 gives 25
			// and returns 5, 12 returns 2, and 1.3 gives 13 and returns null. n must be positive
			// or the second loop never ends.
			double value = n;
			while (value > 100)
			{
				value /= 10;
			}
			while (value < 10)
			{
				value *= 10;
			}
			if (Math.Abs(value - Math.Round(value)) > 9.999999747378752E-06)
			{
				return null;
			}
			int rounded = (int)Math.Round(value);
			if (rounded % 10 == 0)
			{
				return 10;
			}
			if (rounded % 5 == 0)
			{
				return 5;
			}
			if (rounded % 2 == 0)
			{
				return 2;
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static double[] CreateMajorValues(double axisMin, double majorTicksStep, double targetSegmentLength, double targetSegmentMin)
		{
			// Steps back from targetSegmentMin by the whole steps between axisMin and it. For
			// example, axisMin 0, min 23 and step 10 give 3. The count uses a ceiling, so a value
			// landing exactly on the bound is left out: from 3 up to 40 gives 3, 13, 23 and 33.
			double first = targetSegmentMin - (long)Math.Floor((targetSegmentMin - axisMin) / majorTicksStep) * majorTicksStep;
			if (first > targetSegmentLength)
			{
				return new double[0];
			}
			double start = first;
			int count = (int)Math.Ceiling((targetSegmentLength - start) / majorTicksStep);
			double[] values = new double[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = start + (double)i * majorTicksStep;
			}
			return values;
		}
	}
}
