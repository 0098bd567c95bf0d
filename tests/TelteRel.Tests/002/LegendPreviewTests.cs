using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using TelteRel.Core;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.Core.Legend.Previews.Trackers;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using Xunit;

namespace TelteRel.Tests
{
	public class LegendPreviewTests
	{
		[Fact]
		public void PreviewsHaveTheirSizeAndTheColoursOfTheirData()
		{
			var chart = new ColorMapOwner(new ColorMap { Bottom = new Color4(0, 0, 255), Top = new Color4(255, 0, 0) });

			var series = new Series { Color = new Color4(255, 0, 0), Thickness = 2, MarkerStyle = MarkerStyle.Circle, MarkerSize = 8, MarkerColor = new Color4(0, 255, 0) };
			var tracker = new SimplePreviewTracker<Series>(new HashSet<string> { "Color" }, series, chart, new SeriesPreviewDrawer());
			var preview = tracker.Preview;
			Assert.Equal(new Size(34, 24), preview.Size);
			AssertColor(255, 0, 0, preview.GetPixel(2, 12));
			AssertColor(0, 255, 0, preview.GetPixel(17, 12));
			Assert.Equal(0, preview.GetPixel(2, 2).A);
			var changed = false;
			tracker.PreviewChanged += () => changed = true;
			series.Color = new Color4(0, 0, 255);
			Assert.True(changed);
			AssertColor(0, 0, 255, tracker.Preview.GetPixel(2, 12));

			var white = new Bitmap(16, 16);
			using (var graphics = System.Drawing.Graphics.FromImage(white))
			{
				graphics.Clear(Color.White);
			}
			var primitive = new ColorOwner { Color = new Color4(0, 128, 0) };
			var single = new SingleColorPreviewDrawer(() => white).DrawPreview(primitive, chart);
			Assert.Equal(new Size(16, 16), single.Size);
			AssertColor(0, 128, 0, single.GetPixel(8, 8));

			var legend = new ColorLegendPreviewDrawer<ColorOwner>().DrawPreview(primitive, chart);
			Assert.Equal(new Size(48, 24), legend.Size);
			var left = legend.GetPixel(0, 12);
			var right = legend.GetPixel(47, 12);
			Assert.True(left.B > 200 && left.R < 50, left.ToString());
			Assert.True(right.R > 200 && right.B < 50, right.ToString());
		}

		private static void AssertColor(int r, int g, int b, Color actual)
		{
			Assert.Equal(Color.FromArgb(255, r, g, b), actual);
		}

		private class ColorMapOwner : BaseNotifyProperty, IColorMapOwner
		{
			public ColorMapOwner(ColorMap colorMap)
			{
				ColorMapContainer = new ColorMapContainer { ColorMap = colorMap };
			}

			public ColorMapContainer ColorMapContainer { get; }
		}

		private class ColorOwner : BaseNotifyProperty, ISingleColorOwner
		{
			public Color4 Color { get; set; }
		}
	}
}
