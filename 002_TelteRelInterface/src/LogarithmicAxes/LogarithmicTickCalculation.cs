/*
 * Computes ticks for an axis whose positions follow a square-root scale. For a range that dips
 * below zero, the constructor reserves the negative share of the axis as a tickless offset and
 * starts ticks at zero. BuildTicks gets step lengths from CountTicksCalculator without options,
 * shrinks them when needed, and builds major and minor values from the start value up to max.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TelteRel.Interface.AxesData;
using TelteRel.Core.AxesRendering.TickCalculation;
using TelteRel.Interface.Utilities;
using AxisTickBase;
using TickSequences;

namespace LogarithmicAxes
{
	internal class LogarithmicTickCalculation : AxisTickCalculationBase
	{
		private readonly Func<double, double> calcLocalCoord;
		private readonly double zeroOffset;
		private readonly double startValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogarithmicTickCalculation(AxisCalculationDescription axisCalculationDescription) : base(axisCalculationDescription)
		{
			if (isReversed)
			{
				calcLocalCoord = ToReversedLocalCoordinate;
			}
			else
			{
				calcLocalCoord = ToLocalCoordinate;
			}
			if (minValue < 0)
			{
				// For example, min -2, max 8 and length 10 give an offset of 0.2, so zero sits at
				// 0.2 on the axis.
				zeroOffset = -minValue / rangeLength;
				startValue = 0;
			}
			else
			{
				zeroOffset = 0;
				startValue = minValue;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void BuildTicks(out ReadOnlyCollection<MajorTick> majorTicks, out ReadOnlyCollection<MinorTick> minorTicks)
		{
			if (maxValue > 1.401298464324817E-44)
			{
				FragmentationInfo fragmentationInfo = new CountTicksCalculator(rangeLength, desiredMajorTickCount).GetFragmentationInfo();
				var majorStepLength = fragmentationInfo.MajorStepLength;
				var minorStepLength = fragmentationInfo.MinorStepLength;
				// Halves both steps until the major step fits under max. For example, with min -90
				// and max 5, step 20 becomes 10 and then 5, so the positive part gets ticks at 0
				// and 5.
				if (zeroOffset < 0.98 && fragmentationInfo.MajorStepLength > maxValue)
				{
					while (majorStepLength > maxValue)
					{
						majorStepLength /= 2;
						minorStepLength /= 2;
					}
				}
				double[] majorValues = TickSequenceGenerator.CreateAlignedSequence(startValue, majorStepLength, maxValue);
				bool startsFromWhiteColor = (long)Math.Round(majorValues[0] / majorStepLength) % 2 == 0;
				majorTicks = TickSequenceGenerator.CreateMajorTicks(majorValues, calcLocalCoord, startsFromWhiteColor);
				double[] minorValues = TickSequenceGenerator.CreateMinorValues(majorValues, startValue, minorStepLength, maxValue);
				minorTicks = TickSequenceGenerator.CreateMinorTicks(minorValues, calcLocalCoord);
			}
			else
			{
				majorTicks = Array.AsReadOnly(new MajorTick[0]);
				minorTicks = Array.AsReadOnly(new MinorTick[0]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double ToLocalCoordinate(double value)
		{
			// Maps startValue to zeroOffset and max to 1 using square roots. For example, start 0,
			// max 100, offset 0 and value 25 give 5 / 10 = 0.5.
			return (Math.Sqrt(value) - Math.Sqrt(startValue)) / (Math.Sqrt(maxValue) - Math.Sqrt(startValue)) * (1 - zeroOffset) + zeroOffset;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double ToReversedLocalCoordinate(double value)
		{
			return 1 - ToLocalCoordinate(value);
		}
	}
}
