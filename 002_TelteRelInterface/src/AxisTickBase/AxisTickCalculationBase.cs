/*
 * Shared setup and entry point for axis tick calculators. The constructor orders start and stop
 * into min, max, their length and a reversed flag. CalculateTicks validates the range and only
 * then lets the subclass fill ticks through BuildTicks. The result keeps the caller's original
 * start and stop, so the axis direction survives even though subclasses work on the ordered range.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TelteRel.Interface.AxesData;

namespace AxisTickBase
{
	internal abstract class AxisTickCalculationBase
	{
		private readonly double initialStart;

		private readonly double initialStop;

		protected readonly double minValue;

		protected readonly double maxValue;

		protected readonly bool isReversed;

		protected readonly double rangeLength;

		protected readonly float unitsCount;

		protected readonly int desiredMajorTickCount;

		protected readonly TickCalculationOptions tickOptions;

		protected static readonly ReadOnlyCollection<MinorTick> EmptyMinorTicks = new ReadOnlyCollection<MinorTick>(new MinorTick[0]);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected AxisTickCalculationBase(AxisCalculationDescription axisCalculationDescription)
		{
			initialStart = axisCalculationDescription.InitialStart;
			initialStop = axisCalculationDescription.InitialStop;
			unitsCount = axisCalculationDescription.UnitsCount;
			// Rounds the units count and raises it to at least 3. For example, 2.4 rounds to 2 and
			// becomes 3, while 7.6 gives 8.
			int roundedUnitsCount = Math.Max((int)Math.Round((double)axisCalculationDescription.UnitsCount), 3);
			desiredMajorTickCount = ((roundedUnitsCount < 1) ? 1 : roundedUnitsCount);
			tickOptions = axisCalculationDescription.TickCalculationOptions;
			minValue = Math.Min(initialStart, initialStop);
			maxValue = Math.Max(initialStart, initialStop);
			rangeLength = maxValue - minValue;
			// True when the axis runs downward. For example, start 10 and stop 0 give min 0, max
			// 10, length 10 and reversed.
			isReversed = (initialStart > initialStop);
		}

		protected abstract void BuildTicks(out ReadOnlyCollection<MajorTick> majorTicks, out ReadOnlyCollection<MinorTick> minorTicks);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TickResult CalculateTicks()
		{
			if (!TryValidateRange(out TickResult result))
			{
				return result;
			}
			BuildTicks(out ReadOnlyCollection<MajorTick> majorTicks, out ReadOnlyCollection<MinorTick> minorTicks);
			return new TickResult(initialStart, initialStop, majorTicks, minorTicks);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool TryValidateRange(out TickResult emptyResult)
		{
			// NaN, infinite or coincident endpoints yield an empty result with zero start and
			// stop, and BuildTicks is not called, so subclasses always see a finite, nonzero
			// rangeLength.
			if (double.IsNaN(initialStart) || double.IsNaN(initialStop) || double.IsInfinity(initialStart) || double.IsInfinity(initialStop) || Math.Abs(initialStop - initialStart) < 1E-45f)
			{
				emptyResult = new TickResult(0, 0, new ReadOnlyCollection<MajorTick>(new MajorTick[0]), new ReadOnlyCollection<MinorTick>(new MinorTick[0]));
				return false;
			}
			emptyResult = default;
			return true;
		}
	}
}
