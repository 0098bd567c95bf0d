using System;
using System.Drawing;
using System.Linq;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.Editors;
using TelteRel.Core.Editors.Pages;
using TelteRel.Core.Editors.PropertiesItems;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.ValueData.PresentationData;
using Xunit;

namespace TelteRel.Tests
{
	public class ValueDataRegistrationTests
	{
		private class UnregisteredData : RenderData
		{
		}

		private class ColorMapOwner : BaseNotifyProperty, IColorMapOwner
		{
			public ColorMapContainer ColorMapContainer { get; } = new ColorMapContainer
			{
				ColorMap = new ColorMap { Bottom = new Color4(0, 0, 255), Top = new Color4(255, 0, 0) }
			};
		}

		[Fact]
		public void ResolvingAnUnknownPresenterRegistersTheValueDataEditorsAndPreviews()
		{
			var series = new ValueSeries { Thickness = 2 };
			// an unknown data type makes the resolver run every data registration it finds, the value data one included
			Assert.Throws<ArgumentException>(() => PresenterResolver.GetPresenter(new UnregisteredData(), null, null));

			var pages = Assert.IsType<StackPage>(EditorsRegisterer.GetEditorDescription(null, series).Content).Items.Cast<PropertiesPage>().ToArray();
			Assert.Equal(2, pages.Length);
			var thickness = Assert.IsType<FloatNumericItem>(pages[0].Items.First());
			thickness.BindingInfo.Value = 5f;
			Assert.Equal(5f, series.Thickness);

			var chart = new ColorMapOwner();
			Bitmap points = PreviewTrackerResolver.GetPreviewTracker(new ValuePoints(), chart).Preview;
			Assert.Equal(new Size(48, 24), points.Size);
			Assert.Equal(Color.FromArgb(255, 255, 255, 255), points.GetPixel(22, 8));
			Bitmap surface = PreviewTrackerResolver.GetPreviewTracker(new ValueSurface(), chart).Preview;
			Assert.Equal(Color.FromArgb(255, 0, 0, 255), surface.GetPixel(19, 11));
			Bitmap raster = PreviewTrackerResolver.GetPreviewTracker(new ValueRasterData(), chart).Preview;
			Assert.Equal(Color.FromArgb(255, 0, 64, 255), raster.GetPixel(0, 0));
		}
	}
}
