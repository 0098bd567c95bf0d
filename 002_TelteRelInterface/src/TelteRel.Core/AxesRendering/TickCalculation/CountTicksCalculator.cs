/*
 * Chooses major and minor step lengths for a segment so that the number of major steps lands near
 * a requested count. The length is scaled by powers of ten into a two-digit mantissa, and a
 * multiplier of 1, 2, 5, 10, 20 or 50 is picked against that mantissa. The major step is the
 * multiplier times the power of ten. The minor split follows from the multiplier, and is replaced
 * by per-case counts from the options whenever options are given.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.Utilities;

namespace TelteRel.Core.AxesRendering.TickCalculation
{
	public class CountTicksCalculator
	{
		private readonly double segmentLength;

		private readonly int desiredMajorTicksCount;

		private readonly TickCalculationOptions? tickCalculationOptions;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CountTicksCalculator(double segmentLength, int desiredMajorTicksCount, TickCalculationOptions? tickCalculationOptions = default)
		{
			this.segmentLength = segmentLength;
			this.desiredMajorTicksCount = desiredMajorTicksCount;
			this.tickCalculationOptions = tickCalculationOptions;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SplitMantissaAndPower(out int mantissa, out int power)
		{
			// Expects a positive finite length, since zero would keep the second loop running. For
			// example, 2345 becomes 23.45 with power 2, giving mantissa 23.
			power = 0;
			double value = segmentLength;
			while (value > 100)
			{
				value /= 10;
				power++;
			}
			while (value < 10)
			{
				value *= 10;
				power--;
			}
			mantissa = (int)Math.Floor(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int ChooseStepMultiplier(int integerSegmentLength)
		{
			// Counts use integer division and a strict comparison, so a tie keeps the smaller
			// multiplier. For example, mantissa 23 and desired 3 give counts 23, 11, 4, 2, 1 and
			// 0, and the method picks 5.
			double bestDistance = Math.Abs(integerSegmentLength - desiredMajorTicksCount);
			int result = 1;
			double distance2 = Math.Abs(integerSegmentLength / 2 - desiredMajorTicksCount);
			if (distance2 < bestDistance)
			{
				bestDistance = distance2;
				result = 2;
			}
			double distance5 = Math.Abs(integerSegmentLength / 5 - desiredMajorTicksCount);
			if (distance5 < bestDistance)
			{
				bestDistance = distance5;
				result = 5;
			}
			double distance10 = Math.Abs(integerSegmentLength / 10 - desiredMajorTicksCount);
			if (distance10 < bestDistance)
			{
				bestDistance = distance10;
				result = 10;
			}
			double distance20 = Math.Abs(integerSegmentLength / 20 - desiredMajorTicksCount);
			if (distance20 < bestDistance)
			{
				bestDistance = distance20;
				result = 20;
			}
			if (Math.Abs(integerSegmentLength / 50 - desiredMajorTicksCount) < bestDistance)
			{
				result = 50;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FragmentationInfo GetFragmentationInfo()
		{
			SplitMantissaAndPower(out int mantissa, out int exponent);
			int multiplier = ChooseStepMultiplier(mantissa);
			double majorStepLength = (double)multiplier * Math.Pow(10, exponent);
			// Multipliers 1 and 10 give 10 segments, 2 and 20 give 2, and 5 and 50 give 5. For
			// example, 2345 yields a major step of 500 and a minor step of 100.
			int minorSegmentsCount = (multiplier == 1) ? 10 : multiplier;
			if (minorSegmentsCount > 10)
			{
				minorSegmentsCount /= 10;
			}
			minorSegmentsCount = GetMinorSegmentsCount(minorSegmentsCount);
			double minorStepLength = majorStepLength / (double)minorSegmentsCount;
			return new FragmentationInfo(majorStepLength, minorStepLength, minorSegmentsCount);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetMinorSegmentsCount(int defaultCount)
		{
			if (tickCalculationOptions.HasValue)
			{
				switch (defaultCount)
				{
					case 2:
						return tickCalculationOptions.Value.CountMinorTicksOnSegment2;
					case 5:
						return tickCalculationOptions.Value.CountMinorTicksOnSegment5;
					case 10:
						return tickCalculationOptions.Value.CountMinorTicksOnSegment10;
					default:
						throw new NotSupportedException();
				}
			}
			return defaultCount;
		}
	}
}
