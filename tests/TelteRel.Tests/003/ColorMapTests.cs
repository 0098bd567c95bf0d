using System;
using System.Collections.Generic;
using TelteRel.Interface.Data;
using Xunit;

namespace TelteRel.Tests
{
	public class ColorMapTests
	{
		private static void Near(Color4 expected, Color4 actual)
		{
			Assert.True(Math.Abs(expected.Red - actual.Red) <= 1 && Math.Abs(expected.Green - actual.Green) <= 1 && Math.Abs(expected.Blue - actual.Blue) <= 1 && expected.Alpha == actual.Alpha,
				$"expected {expected.Red},{expected.Green},{expected.Blue},{expected.Alpha}, got {actual.Red},{actual.Green},{actual.Blue},{actual.Alpha}");
		}

		[Theory]
		[InlineData(0f, 0, 0, 0)]
		[InlineData(0.25f, 0, 0, 100)]     // bottom colour to the stop's colour below it
		[InlineData(0.5f, 200, 0, 0)]      // at the stop: its colour above it
		[InlineData(0.75f, 150, 50, 50)]   // the stop's colour above it to the top colour
		[InlineData(1f, 100, 100, 100)]
		[InlineData(1.5f, 0, 128, 0)]      // out of range: green above, blue below
		[InlineData(-0.1f, 0, 0, 255)]
		public void GetColor_InterpolatesBetweenStops(float position, int red, int green, int blue)
		{
			// Stop at 0.5 with a sharp change from (0, 0, 200) below to (200, 0, 0) above
			var map = new ColorMap(new ColorStop(new Color4(200, 0, 0), new Color4(0, 0, 200), 0.5f))
			{
				Bottom = new Color4(0, 0, 0),
				Top = new Color4(100, 100, 100)
			};

			Assert.Equal(new Color4((byte)red, (byte)green, (byte)blue), map.GetColor(position));
		}

		[Fact]
		public void NamedMaps_GiveTheirColours()
		{
			ColorMap viridis = ColorMap.GetViridis();
			Assert.Equal(new Color4(31, 2, 101), viridis.GetColor(0f));
			Assert.Equal(new Color4(24, 126, 140), viridis.GetColor(0.33f));
			Assert.Equal(new Color4(234, 229, 89), viridis.GetColor(1f));
			Near(new Color4(55, 161, 131), viridis.GetColor(0.5f));

			// Bright: blue, green at 0.29, yellow at 0.55, orange at 0.7, red
			ColorMap bright = ColorMap.GetDefaultBright();
			Assert.Equal(Colors.Yellow, bright.GetColor(0.55f));
			Near(new Color4(255, 225, 0), bright.GetColor(0.6f));
			Near(new Color4(255, 83, 0), bright.GetColor(0.85f));
			Near(new Color4(0, 64, 128), bright.GetColor(0.145f));
		}

		[Fact]
		public void ColorStopChanges_ReachTheMapAndClonesStayApart()
		{
			var stop = new ColorStop(new Color4(10, 20, 30, 40), 1.5f);
			var map = new ColorMap(stop);
			var events = new List<bool>();
			map.Changed += (sender, gradientChanged) => events.Add(gradientChanged);
			ColorMap clone = map.Clone();

			// Positions are clamped to [0, 1] and stop colours made opaque
			Assert.Equal(1f, stop.RelativePosition);
			Assert.Equal(new Color4(10, 20, 30), stop.TopColor);
			stop.RelativePosition = 0.5f;
			map.NanColor = Colors.Black;
			Assert.Equal(new[] { true, false }, events);
			Assert.Equal(1f, clone.ColorStops[0].RelativePosition);
			Assert.Equal(new Color4(128, 0, 128), clone.GetColor(0.5f));
			Assert.Equal(new Color4(10, 20, 30), map.GetColor(0.5f));

			// A stop replaced in the collection
			map.ColorStops[0] = new ColorStop(new Color4(0, 200, 0), 0.5f);
			Assert.Equal(new Color4(0, 200, 0), map.GetColor(0.5f));
			Assert.Equal(new[] { true, false, true }, events);
		}

		[Fact]
		public void Contour_NotifiesOnlyRealChanges()
		{
			var contour = new Contour(2f, Colors.Red);
			var changed = new List<string>();
			contour.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

			contour.Level = 2f;
			contour.Level = 3f;
			contour.Color = Colors.Blue;

			Assert.Equal(new[] { nameof(Contour.Level), nameof(Contour.Color) }, changed);
		}
	}
}
