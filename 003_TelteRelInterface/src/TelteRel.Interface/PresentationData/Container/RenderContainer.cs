using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.PresentationData.Container
{
	public abstract class RenderContainer : RenderData
	{
		public abstract void InitializeResources(IRenderer renderer);

		public abstract void Render2D(IRender2DArgument argument);

		public abstract void FreeResources();

		public abstract bool GetIsOpaque();
	}
}
