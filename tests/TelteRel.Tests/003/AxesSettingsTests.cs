using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.AxesData.Axes3D;
using TelteRel.Interface.Data;
using Xunit;

namespace TelteRel.Tests
{
	public class AxesSettingsTests
	{
		[Fact]
		public void AxesSettingsRaiseTheirChanges()
		{
			var names = new List<string>();
			void Track(INotifyPropertyChanged model) => model.PropertyChanged += (s, e) => names.Add(e.PropertyName);

			var axes2D = new AxesSettings2D();
			var axes3D = new AxesSettings3D();
			var scaleBar = new ScaleBarOptions();
			((INotifyPropertyChanging)axes2D).PropertyChanging += (s, e) => names.Add("changing " + e.PropertyName);
			foreach (INotifyPropertyChanged model in new INotifyPropertyChanged[] { axes2D, axes2D.CartesianSettings, axes2D.R, axes2D.Phi, axes3D, axes3D.CartesianSettings, axes3D.X, scaleBar })
			{
				Track(model);
			}

			Assert.Equal(50, axes2D.Phi.DesiredUnitsPerTick);
			Assert.Equal(new Color4(Colors.LightGray, 150), axes2D.CartesianSettings.MajorGridLinesColor);
			Assert.Equal(Axis3D.DefaultTickCount, axes3D.X.TickCount);
			Assert.Equal((int)axes3D.X.TitleLabelFont.Size + 3, axes3D.X.TitlePixelOffset);
			Assert.Equal(ScaleBarOptions.DefaultSizeInPixels, scaleBar.SizeInPixels);

			axes2D.X = new ScallableAxis2D();
			axes2D.CartesianSettings.MajorGridLinesThickness = 2;
			axes2D.CartesianSettings.MajorGridLinesThickness = 2;
			axes2D.R.MaxRadius = 5;
			axes2D.Phi.IsMinorGridLinesVisible = true;
			axes3D.IsVisible = true;
			axes3D.CartesianSettings.IsMinorGridLinesVisible = true;
			axes3D.X.TickLabelsVisible = false;
			axes3D.X.AxisLabelsPixelOffset = 7;
			scaleBar.Postfix = "mm";

			Assert.Equal(new[]
			{
				"changing X", "X", "MajorGridLinesThickness", "MaxRadius", "IsMinorGridLinesVisible", "IsVisible",
				"IsMinorGridLinesVisible", "TickLabelsVisible", "AxisLabelsPixelOffset", "Postfix"
			}, names);
			Assert.Equal(2f, axes2D.CartesianSettings.MajorGridLinesThickness);
			Assert.False(axes3D.X.TickLabelsVisible);
			Assert.Equal("mm", scaleBar.Postfix);
		}

		[Fact]
		public void NestedChangesReachAxesSettings()
		{
			var settings = new AxesSettings();
			var names = new List<string>();
			settings.PropertyChanged += (s, e) => names.Add(e.PropertyName);
			var oldX = settings.Axes2D.X;

			settings.Axes2D.X.Title = "Time";
			settings.Axes3D.Z.TickLabelFormat = "0.00";
			settings.ScaleBar.Postfix = "mm";
			settings.Axes2D.X = new ScallableAxis2D();
			settings.Axes2D.X.CountMinorTicksOnSegment5 = 4;
			oldX.Title = "old";

			Assert.Equal(new[] { "Title", "TickLabelFormat", "Postfix", "X", "CountMinorTicksOnSegment5" }, names);
		}
	}
}
