/*
 * Computes evenly spaced major and minor ticks for a linear axis. The constructor picks a
 * coordinate mapping by direction. BuildTicks asks CountTicksCalculator for step lengths using the
 * configured options, lays aligned major values across the range, and derives minor values around
 * them. Every value is mapped to a 0 to 1 position through the chosen mapping.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TelteRel.Interface.AxesData;
using TelteRel.Core.AxesRendering.TickCalculation;
using AxisTickBase;
using TickSequences;
using TelteRel.Interface.Utilities;

namespace LinearAxes
{
	internal class LinearTickCalculation : AxisTickCalculationBase
	{
		private readonly Func<double, double> calcLocalCoord;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinearTickCalculation(AxisCalculationDescription axisCalculationDescription)
			: base(axisCalculationDescription)
		{
			if (isReversed)
			{
				calcLocalCoord = ToReversedLocalCoordinate;
			}
			else
			{
				calcLocalCoord = ToLocalCoordinate;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void BuildTicks(out ReadOnlyCollection<MajorTick> majorTicks, out ReadOnlyCollection<MinorTick> minorTicks)
		{
			FragmentationInfo caf;
			double[] axisMin;
			// At half a unit or less, one major step is requested and only the first and last
			// values are kept.
			if (unitsCount <= 0.5f)
			{
				axisMin = CreateMajorValues(1, out caf);
				if (axisMin.Length > 1)
				{
					axisMin = new double[2]
					{
						axisMin[0],
						axisMin.GetLast()
					};
				}
			}
			else
			{
				axisMin = CreateMajorValues(MathExt.RoundToInt(unitsCount) + 1, out caf);
			}
			// The parity of the first value's step index sets the starting colour. For example, 20
			// with step 10 is index 2, which is even, so it starts white.
			bool startsFromWhiteColor = (long)Math.Round(axisMin[0] / caf.MajorStepLength) % 2 == 0;
			majorTicks = TickSequenceGenerator.CreateMajorTicks(axisMin, calcLocalCoord, startsFromWhiteColor);
			if (unitsCount < 1f)
			{
				minorTicks = AxisTickCalculationBase.EmptyMinorTicks;
				return;
			}
			double[] values = TickSequenceGenerator.CreateMinorValues(axisMin, minValue, caf.MinorStepLength, maxValue);
			minorTicks = TickSequenceGenerator.CreateMinorTicks(values, calcLocalCoord);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double ToLocalCoordinate(double value)
		{
			// Maps min to 0 and max to 1. For example, min 0, length 10 and value 2.5 give 0.25,
			// and the reversed mapping gives 0.75.
			return (value - minValue) / rangeLength;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double ToReversedLocalCoordinate(double value)
		{
			return 1 - ToLocalCoordinate(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double[] CreateMajorValues(int desiredMajorTicksCount, out FragmentationInfo fragmentationInfo)
		{
			fragmentationInfo = new CountTicksCalculator(rangeLength, desiredMajorTicksCount, tickOptions).GetFragmentationInfo();
			return TickSequenceGenerator.CreateAlignedSequence(minValue, fragmentationInfo.MajorStepLength, maxValue);
		}
	}
}
