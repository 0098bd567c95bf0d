using System;
using System.Linq;
using System.Threading.Tasks;
using AxisTickCaching;
using LogTickGeneration;
using PolarTickLayout;
using TelteRel.Core.AxesRendering.TickCalculation;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Common;
using TickStepping;
using Xunit;

namespace TelteRel.Tests
{
	public class TickCalculatorTests
	{
		private static readonly TickCalculationOptions Options = new TickCalculationOptions
		{
			CountMinorTicksOnSegment2 = 2,
			CountMinorTicksOnSegment5 = 5,
			CountMinorTicksOnSegment10 = 10
		};

		private static void AssertNear(double[] expected, double[] actual)
		{
			Assert.Equal(expected.Length, actual.Length);
			for (int i = 0; i < expected.Length; i++)
			{
				Assert.Equal(expected[i], actual[i], 6);
			}
		}

		[Fact]
		public void LinearTicksDivideTheRangeIntoNiceSteps()
		{
			var result = TickCalculator.GetLinearTicks(new AxisCalculationDescription(Options, 0, 10, 5));

			AssertNear(new double[] { 0, 2, 4, 6, 8, 10 }, result.MajorTicks.Select(t => t.Value).ToArray());
			AssertNear(new[] { 0, 0.2, 0.4, 0.6, 0.8, 1 }, result.MajorTicks.Select(t => t.RelativePosition).ToArray());
			Assert.Equal(new[] { true, false, true, false, true, false }, result.MajorTicks.Select(t => t.IsEvenTickNumber));
			AssertNear(new double[] { 1, 3, 5, 7, 9 }, result.MinorTicks.Select(t => t.Value).ToArray());
			AssertNear(new[] { 0.1, 0.3, 0.5, 0.7, 0.9 }, result.MinorTicks.Select(t => t.RelativePosition).ToArray());

			var reversed = TickCalculator.GetLinearTicks(new AxisCalculationDescription(Options, 10, 0, 5));
			AssertNear(new[] { 1, 0.8, 0.6, 0.4, 0.2, 0 }, reversed.MajorTicks.Select(t => t.RelativePosition).ToArray());
		}

		[Fact]
		public void SquareRootTicksArePlacedAtTheRootOfTheirValues()
		{
			var result = TickCalculator.GetSqrtTicks(new AxisCalculationDescription(Options, 0, 10, 5));

			AssertNear(new double[] { 0, 20, 40, 60, 80, 100 }, result.MajorTicks.Select(t => t.Value).ToArray());
			AssertNear(result.MajorTicks.Select(t => Math.Sqrt(t.Value) / 10).ToArray(), result.MajorTicks.Select(t => t.RelativePosition).ToArray());
			AssertNear(new double[] { 10, 30, 50, 70, 90 }, result.MinorTicks.Select(t => t.Value).ToArray());
			AssertNear(result.MinorTicks.Select(t => Math.Sqrt(t.Value) / 10).ToArray(), result.MinorTicks.Select(t => t.RelativePosition).ToArray());
		}

		[Fact]
		public void LogarithmicTicksMarkDecadesAndTheirInnerValues()
		{
			var result = TickCalculator.GetLogTicks(new AxisCalculationDescription(Options, 0, 3, 5));

			AssertNear(new double[] { 1, 10, 100, 1000 }, result.MajorTicks.Select(t => t.Value).ToArray());
			AssertNear(new[] { 0, 1 / 3.0, 2 / 3.0, 1 }, result.MajorTicks.Select(t => t.RelativePosition).ToArray());
			var minorValues = new[] { 1, 10, 100 }.SelectMany(d => Enumerable.Range(2, 8).Select(k => (double)d * k)).ToArray();
			var shownMinorTicks = result.MinorTicks.Where(t => t.RelativePosition >= 0 && t.RelativePosition <= 1).ToArray();
			AssertNear(minorValues, shownMinorTicks.Select(t => t.Value).ToArray());
			AssertNear(minorValues.Select(v => Math.Log10(v) / 3).ToArray(), shownMinorTicks.Select(t => t.RelativePosition).ToArray());

			var decade = TickCalculator.GetLogTicks(new AxisCalculationDescription(Options, 0, 1, 5));
			AssertNear(new double[] { 1, 2, 3, 4, 6 }, decade.MajorTicks.Select(t => t.Value).ToArray());
			AssertNear(new[] { 1, 2, 3, 4, 6 }.Select(v => Math.Log10(v)).ToArray(), decade.MajorTicks.Select(t => t.RelativePosition).ToArray());
		}

		[Fact]
		public void AnglesSplitTheCircleWithoutRepeatingTheStart()
		{
			var angles = TickCalculator.GetAngles(new AxisCalculationDescription(default, 0, 2 * Math.PI, 8));

			AssertNear(Enumerable.Range(0, 8).Select(i => i * Math.PI / 4).ToArray(), angles);
		}

		[Fact]
		public void PolarTickPlacerGivesSinesAndCosinesAndCachesThem()
		{
			var placer = new PolarTickProvider(0, true);
			var description = new AxisCalculationDescription(default, 0, Math.PI, 4);

			Assert.False(placer.TryGetPoints(description, out var points));
			AssertNear(new[] { 0, 0.25, 0.5, 0.75, 1 }.Select(a => a * Math.PI).ToArray(), points.Select(p => p.Angle).ToArray());
			AssertNear(points.Select(p => Math.Sin(p.Angle)).ToArray(), points.Select(p => (double)p.Sin).ToArray());
			AssertNear(points.Select(p => Math.Cos(p.Angle)).ToArray(), points.Select(p => (double)p.Cos).ToArray());
			Assert.True(placer.TryGetPoints(description, out var cached));
			Assert.Same(points, cached);
		}

		[Fact]
		public void TickCacheRecalculatesOnlyWhenTheAxisChanges()
		{
			var cache = new AxisTickCache();
			var description = new AxisCalculationDescription(Options, 0, 2, 3);

			Assert.False(cache.UpdateTicks(description, DataScale.Linear));
			AssertNear(new[] { 0, 0.5, 1, 1.5, 2 }, cache.Result.MajorTicks.Select(t => t.Value).ToArray());
			Assert.True(cache.UpdateTicks(description, DataScale.Linear));
			Assert.False(cache.UpdateTicks(description, DataScale.Log));
			AssertNear(new double[] { 1, 10, 100 }, cache.Result.MajorTicks.Select(t => t.Value).ToArray());
			Assert.False(cache.UpdateTicks(description, DataScale.Sqrt));
			AssertNear(new double[] { 0, 1, 2, 3, 4 }, cache.Result.MajorTicks.Select(t => t.Value).ToArray());
		}

		[Fact]
		public void LogFragmentCountSpreadsDecadeTicksEvenly()
		{
			LogTickFactory.CreateTicks(5, out var values, out var minorLogs);

			AssertNear(new double[] { 2, 3, 4, 6 }, values.Select(v => v.Value).ToArray());
			AssertNear(new double[] { 2, 3, 4, 6 }.Select(Math.Log10).ToArray(), values.Select(v => v.LogValue).ToArray());
			AssertNear(new[] { 1.2, 1.4, 1.6, 1.8, 2.2, 2.4, 2.6, 2.8, 3.2, 3.4, 3.6, 3.8, 4.4, 4.8, 5.2, 5.6, 6.8, 7.6, 8.4, 9.2 }.Select(Math.Log10).ToArray(), minorLogs.ToArray());
			AssertNear(new[] { 0, 0.25, 0.5, 0.75, 1, 1.25, 1.5, 1.75 }, new SpacingCalculator(0, 2, 8).GetTickValues());

			// An empty range gives its one value instead of hanging
			var single = Task.Run(() => new SpacingCalculator(1, 1, 8).GetTickValues());
			Assert.True(single.Wait(5000));
			AssertNear(new[] { 1.0 }, single.Result);
		}
	}
}
