namespace TelteRel.Core.DirectX
{
	public readonly struct VideoAdapterInfo
	{
		public readonly int? ExactDeviceId;

		public readonly string Name;

		public VideoAdapterInfo(int deviceId, string name)
		{
			ExactDeviceId = deviceId;
			Name = name;
		}
	}
}
