using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.Presenters
{
	public abstract class BaseRenderDataTracker<T> : IPresenter, ITranslucentRenderer
		where T : RenderData
	{
		protected readonly T RenderData;

		protected readonly SurrogateManager SurrogateManager;

		protected readonly int DataIndex;

		private readonly DataRegistration dataRegistration;

		protected AbstractRenderDataBoundsTracker BoundsTracker;

		protected IDataRenderer DataRenderer;

		protected BaseRenderDataTracker(T renderData, PresenterCreationArg presenterCreationArg)
		{
			RenderData = renderData;
			SurrogateManager = presenterCreationArg.ChartCore.SurrogateManager;
			dataRegistration = presenterCreationArg.DataRegistration;
			DataIndex = dataRegistration.RegisterRenderData(renderData);
		}

		protected abstract bool IsOpaque();

		public void RenderOpaque(DrawCallInfo drawCallInfo, ITranslucentRendererRegistrar translucentRendererRegistrar)
		{
			if (!RenderData.IsVisible)
			{
				return;
			}

			if (IsOpaque())
			{
				BoundsTracker.SetupTransform();
				DataRenderer.RenderOpaque(drawCallInfo);
			}
			else
			{
				translucentRendererRegistrar.AddForTranslucentRendering(this, BoundsTracker.GetTransformedBoundsCenter());
			}
		}

		public void RenderTranslucent(DrawCallInfo drawCallInfo)
		{
			BoundsTracker.SetupTransform();
			DataRenderer.RenderTranslucent(drawCallInfo);
		}

		public void RenderPickmap(DrawCallInfo drawCallInfo)
		{
			if (!RenderData.IsVisible || !RenderData.IsHitTestVisible)
			{
				return;
			}

			BoundsTracker.SetupTransform();
			DataRenderer.RenderPickmap(drawCallInfo);
		}

		public void SetParentTransform()
		{
			BoundsTracker.UpdateFromParentTransform();
		}

		public virtual void Dispose()
		{
			BoundsTracker.Dispose();
			DataRenderer.Dispose();
			dataRegistration.Unregister(DataIndex);
		}
	}
}
