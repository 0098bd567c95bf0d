using TelteRel.Graphics.AdapterCache;

namespace TelteRel.Core.DataManagement
{
	public static class ChartCoreManager
	{
		public static ChartCore CreateCore()
		{
			return new ChartCore(AdapterDeviceManager.GetInstance().GetOrCreateCore(null));
		}

		public static void ReleaseCore(ChartCore chartCore)
		{
			chartCore.Release();
			AdapterDeviceManager.GetInstance().ReleaseCore(chartCore.RenderCore);
		}
	}
}
