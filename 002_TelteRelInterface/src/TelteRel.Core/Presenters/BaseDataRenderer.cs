using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.PresentationData.BaseTypes;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters
{
	public abstract class BaseDataRenderer<T> : IDataRenderer
		where T : RenderData
	{
		protected readonly T RenderData;

		protected readonly PresenterCreationArg PresenterCreationArg;

		protected readonly ShaderAdaptersManager ShaderAdaptersManager;

		protected readonly Device Device;

		protected readonly DeviceContext Context;

		protected readonly InputAssemblerStage InputAssembler;

		protected readonly VertexBufferBinding PickIndexVbb;

		protected BaseDataRenderer(T renderData, int dataIndex, PresenterCreationArg presenterCreationArg)
		{
			RenderData = renderData;
			PresenterCreationArg = presenterCreationArg;
			ShaderAdaptersManager = presenterCreationArg.ChartCore.ShaderAdaptersManager;
			Device = presenterCreationArg.ChartCore.RenderCore.Device;
			Context = presenterCreationArg.ChartCore.RenderCore.Context;
			InputAssembler = Context.InputAssembler;
			PickIndexVbb = SharpdxExt.CreatePickingVbb(Device, dataIndex);
		}

		public abstract void RenderPickmap(DrawCallInfo drawCallInfo);

		public abstract void RenderOpaque(DrawCallInfo drawCallInfo);

		public abstract void RenderTranslucent(DrawCallInfo drawCallInfo);

		public virtual void Dispose()
		{
			PickIndexVbb.Buffer.Dispose();
		}
	}
}
