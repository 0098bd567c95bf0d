using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using TelteRel.Core.Legend.Previews.Drawers;

namespace TelteRel.Core.Legend.Previews.Trackers
{
	public class SimplePreviewTracker<T> : BasePreviewTracker where T : INotifyPropertyChanged
	{
		private readonly HashSet<string> propertyNames;

		private readonly T data;

		private readonly IColorMapOwner chart;

		private readonly PreviewDrawer<T> drawer;

		private Bitmap preview;

		public SimplePreviewTracker(HashSet<string> propertyNames, T data, IColorMapOwner chart, PreviewDrawer<T> drawer)
		{
			this.propertyNames = propertyNames;
			this.data = data;
			this.chart = chart;
			this.drawer = drawer;
			data.PropertyChanged += OnDataPropertyChanged;
			chart.PropertyChanged += OnChartPropertyChanged;
		}

		public override Bitmap Preview => preview ?? (preview = drawer.DrawPreview(data, chart));

		private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (propertyNames.Contains(e.PropertyName))
			{
				Invalidate();
			}
		}

		private void OnChartPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IColorMapOwner.ColorMapContainer))
			{
				Invalidate();
			}
		}

		private void Invalidate()
		{
			preview = null;
			RaisePreviewChanged();
		}

		public override void Dispose()
		{
			data.PropertyChanged -= OnDataPropertyChanged;
			chart.PropertyChanged -= OnChartPropertyChanged;
		}
	}
}
