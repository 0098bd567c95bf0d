/*
 * Builds the numeric tick positions and the tick objects used by the axis calculators. The
 * sequence helpers differ in how they pick the first value and whether the right end is included.
 * CreateMinorValues combines three of them to fill the space before, between and after the major
 * values. The tick factories map each value to an axis position through the supplied function.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using TelteRel.Interface.AxesData;

namespace TickSequences
{
	internal static class TickSequenceGenerator
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double[] CreateSequence(double left, double step, double right)
		{
			if (left > right)
			{
				return new double[0];
			}
			// Inclusive at the right end: left 0, step 2.5 and right 10 give 0, 2.5, 5, 7.5 and
			// 10.
			int count = (int)Math.Floor((right - left) / step) + 1;
			double[] values = new double[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = left + (double)i * step;
			}
			return values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double[] CreateAlignedSequence(double left, double step, double right)
		{
			if (left > right)
			{
				return new double[0];
			}
			// The start is raised to the next multiple of step, so it stays less than one step
			// above left and the count never goes negative. For example, left 3, step 5 and right
			// 22 give 5, 10, 15 and 20, while left 3, step 5 and right 4 give none.
			double start = AlignToStep(left, step);
			int count = (int)Math.Floor((right - start) / step) + 1;
			double[] values = new double[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = start + (double)i * step;
			}
			return values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double[] CreateSequenceFromStart(double left, double step, double right)
		{
			if (left > right)
			{
				return new double[0];
			}
			double start = AlignToStep(left, step);
			// Using a ceiling without +1 leaves out a right end that falls on the grid: left 0,
			// step 5 and right 20 give 0, 5, 10 and 15.
			int count = (int)Math.Ceiling((right - start) / step);
			double[] values = new double[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = start + (double)i * step;
			}
			return values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double[] CreateCenteredSequence(double left, double step, double right)
		{
			// Keeps values at least half a step inside both ends, on a grid of whole multiples of
			// step. For example, left 0, step 2.5 and right 10 give 2.5, 5 and 7.5.
			double start = CeilToStep(left + step / 2, step);
			right -= step / 2;
			if (start > right)
			{
				return new double[0];
			}
			int count = (int)Math.Ceiling((right - start) / step);
			double[] values = new double[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = start + (double)i * step;
			}
			return values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double[] CreateHalfStepSequence(double left, double step, double right)
		{
			// Like the centered form, but only the left end is held off. For example, left 10,
			// step 2.5 and right 14 give 12.5.
			double start = CeilToStep(left + step / 2, step);
			if (start > right)
			{
				return new double[0];
			}
			int count = (int)Math.Ceiling((right - start) / step);
			double[] values = new double[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = start + (double)i * step;
			}
			return values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double[] CreateDescendingSequence(double left, double step, double right)
		{
			// Starts one step below a right end that lies on the grid and fills the array from
			// largest to smallest. For example, left 3, step 2.5 and right 10 give 7.5 and then 5.
			double start = CeilToStep(right - step * 1.5, step);
			if (left > start)
			{
				return new double[0];
			}
			int count = (int)Math.Ceiling((start - left) / step);
			double[] values = new double[count];
			int index = count;
			while (index-- > 0)
			{
				values[index] = start - (double)index * step;
			}
			return values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static double CeilToStep(double value, double step)
		{
			return Math.Ceiling(value / step) * step;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static double AlignToStep(double left, double step)
		{
			// Only an exact multiple stays in place; any other value moves up to the next
			// multiple.
			if (Math.Abs(left % step) <= double.Epsilon)
			{
				return left;
			}
			return Math.Ceiling(left / step) * step;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReadOnlyCollection<MinorTick> CreateMinorTicks(double[] ticks, Func<double, double> calcLocalCoord)
		{
			MinorTick[] result = new MinorTick[ticks.Length];
			for (int i = 0; i < ticks.Length; i++)
			{
				result[i] = new MinorTick(ticks[i], calcLocalCoord(ticks[i]));
			}
			return Array.AsReadOnly(result);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReadOnlyCollection<MajorTick> CreateMajorTicks(double[] values, Func<double, double> calcLocalCoord, bool startsFromWhiteColor)
		{
			bool isWhite = startsFromWhiteColor;
			MajorTick[] result = new MajorTick[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				result[i] = new MajorTick(calcLocalCoord(values[i]), values[i], isWhite);
				isWhite = !isWhite;
			}
			return Array.AsReadOnly(result);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double[] CreateMinorValues(double[] majorTicks, double axisMin, double targetSegmentLength, double axisMax)
		{
			if (majorTicks.Length == 0)
			{
				return CreateCenteredSequence(axisMin, targetSegmentLength, axisMax);
			}
			List<double> values = new List<double>(8);
			values.AddRange(CreateDescendingSequence(axisMin, targetSegmentLength, majorTicks[0]));
			for (int i = 1; i < majorTicks.Length; i++)
			{
				values.AddRange(CreateCenteredSequence(majorTicks[i - 1], targetSegmentLength, majorTicks[i]));
			}
			values.AddRange(CreateHalfStepSequence(majorTicks.Last(), targetSegmentLength, axisMax));
			return values.ToArray();
		}
	}
}
