using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.AxesData.Axes3D;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData
{
	public class AxesSettings : BaseNotifyProperty
	{
		private CoordinateSystem _coordinateSystem;

		private Scales _scales;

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
	}
}
