using System.ComponentModel;
using System.Reflection;
using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.AxesData.Axes3D;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData
{
	public class AxesSettings : BaseNotifyProperty
	{
		private CoordinateSystem _coordinateSystem;

		private Scales _scales;

		public AxesSettings()
		{
			Track(Axes2D, true);
			Track(Axes3D, true);
			Track(CylindricalSettings, true);
			Track(ScaleBar, true);
		}

		public AxesSettings2D Axes2D { get; } = new AxesSettings2D();

		public AxesSettings3D Axes3D { get; } = new AxesSettings3D();

		public CylindricalSettings CylindricalSettings { get; } = new CylindricalSettings();

		public ScaleBarOptions ScaleBar { get; } = new ScaleBarOptions();

		public CoordinateSystem CoordinateSystem
		{
			get => _coordinateSystem;
			set => SetProperty(ref _coordinateSystem, value, nameof(CoordinateSystem));
		}

		public Scales Scales
		{
			get => _scales;
			set => SetProperty(ref _scales, value, nameof(Scales));
		}

		private void Track(BaseNotifyProperty child, bool subscribe)
		{
			child.PropertyChanging -= OnChildPropertyChanging;
			child.PropertyChanged -= OnChildPropertyChanged;
			if (subscribe)
			{
				child.PropertyChanging += OnChildPropertyChanging;
				child.PropertyChanged += OnChildPropertyChanged;
			}
			foreach (var property in child.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.GetValue(child) is BaseNotifyProperty grandChild)
				{
					Track(grandChild, subscribe);
				}
			}
		}

		private void OnChildPropertyChanging(object sender, PropertyChangingEventArgs e)
		{
			if (sender.GetType().GetProperty(e.PropertyName)?.GetValue(sender) is BaseNotifyProperty child)
			{
				Track(child, false);
			}
		}

		private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender.GetType().GetProperty(e.PropertyName)?.GetValue(sender) is BaseNotifyProperty child)
			{
				Track(child, true);
			}
			OnPropertyChanged(e.PropertyName);
		}
	}
}
