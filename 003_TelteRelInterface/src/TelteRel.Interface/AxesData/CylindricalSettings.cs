namespace TelteRel.Interface.AxesData
{
	public class CylindricalSettings : BaseNotifyProperty
	{
		private int _zAxisAxisIndex = 2;

		public int ZAxisAxisIndex
		{
			get => _zAxisAxisIndex;
			set => SetProperty(ref _zAxisAxisIndex, value, nameof(ZAxisAxisIndex));
		}
	}
}
