using System;
using TelteRel.Interface.Interaction;
using PickRendering;

namespace TelteRel.Core.DataManagement
{
	public class PickingContext : IPickmapOwner, IDisposable
	{
		public readonly DataPresentationCore DataPresentationCore;

		internal readonly PickRenderingManager RenderingManager;

		internal PickingContext(DataPresentationCore dataPresentationCore, RenderingContext parentRenderingContext)
		{
			DataPresentationCore = dataPresentationCore;
			RenderingManager = new PickRenderingManager(dataPresentationCore._directX.RenderCore, dataPresentationCore.DataRegistration);
		}

		public IPickMap GetPickMap()
		{
			return RenderingManager.ReadPickMap();
		}

		public void Dispose()
		{
			RenderingManager.Dispose();
		}
	}
}
