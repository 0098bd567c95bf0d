using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX;
using ReleaseContracts;
using RenderStates;
using Rendering;
using ResourceManagement;

namespace TelteRel.Core.DataManagement
{
	public class ChartCore : IReleasable
	{
		public readonly DirectXCore RenderCore;

		public readonly ShaderAdaptersManager ShaderAdaptersManager;

		public readonly SurrogateManager SurrogateManager;

		internal readonly RenderStateCache RenderingDevice;

		internal readonly DirectXResourceTracker DevicesObtainer;

		internal readonly PrimitiveRenderer PrimitiveRenderer;

		internal ChartCore(DirectXCore renderCore)
		{
			RenderCore = renderCore;
			ShaderAdaptersManager = new ShaderAdaptersManager(renderCore);
			SurrogateManager = new SurrogateManager(this);
			RenderingDevice = new RenderStateCache(renderCore);
			DevicesObtainer = new DirectXResourceTracker(renderCore);
			PrimitiveRenderer = new PrimitiveRenderer(this);
		}

		public void Release()
		{
			PrimitiveRenderer.Dispose();
			SurrogateManager.Release();
			DevicesObtainer.Dispose();
			RenderingDevice.Dispose();
			ShaderAdaptersManager.Dispose();
		}
	}
}
