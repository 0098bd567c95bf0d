using System.Drawing;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.ValueData.Legend;
using TelteRel.ValueData.PresentationData;
using Xunit;

namespace TelteRel.Tests
{
	public class ValueLegendPreviewTests
	{
		[Fact]
		public void ValueSeriesPreview_DrawsTheColorMapAndTheLine()
		{
			var series = new ValueSeries { Thickness = 1, PatternStyle = PatternStyle.Solid, MarkerStyle = MarkerStyle.None };
			series.ColorMapContainer.ColorMap = new ColorMap { Bottom = new Color4(0, 0, 255), Top = new Color4(255, 0, 0) };

			Bitmap preview = new ValueSeriesPreviewDrawer().DrawPreview(series, series);

			Assert.Equal(new Size(48, 24), preview.Size);
			Assert.Equal(Color.FromArgb(255, 255, 255, 255), preview.GetPixel(24, 12));
			Color left = preview.GetPixel(0, 2);
			Color right = preview.GetPixel(47, 2);
			Assert.True(left.B > 200 && left.R < 50, left.ToString());
			Assert.True(right.R > 200 && right.B < 50, right.ToString());
		}
	}
}
