using TelteRel.Core.DataManagement;
using TelteRel.Interface.CameraView;
using SharedTextureRendering;

namespace TelteRel.Core.WpfRendering
{
	public class WpfRenderingContext : RenderingContext
	{
		private readonly SharedTextureRenderer sharedTextureRenderer;

		internal WpfRenderingContext(DataPresentationCore dataPresentationCore, SharedTextureRenderer renderTargetManager, PresentationTracker presentationTracker)
			: base(dataPresentationCore, renderTargetManager, presentationTracker)
		{
			sharedTextureRenderer = renderTargetManager;
		}

		public void UpdateBackend()
		{
			sharedTextureRenderer.UpdateBackend();
		}

		public void ReleaseBackend()
		{
			sharedTextureRenderer.ReleaseBackend();
		}
	}
}
