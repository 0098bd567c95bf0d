using System;
using TelteRel.Core.CommonInfrastructure;
using SharpDX.Direct3D11;

namespace TelteRel.Core.BaseTypes.BaseDataTypes
{
	public abstract class BaseDataSurrogate<TData> : IDisposable
	{
		public readonly TData Data;

		protected readonly SurrogateCreationArg SurrogateCreationArg;

		protected readonly Device Device;

		protected readonly DeviceContext Context;

		private readonly IDisposable tracker;

		protected BaseDataSurrogate(TData data, SurrogateCreationArg surrogateCreationArg)
		{
			Data = data;
			SurrogateCreationArg = surrogateCreationArg;
			Device = surrogateCreationArg.ChartCore.RenderCore.Device;
			Context = surrogateCreationArg.ChartCore.RenderCore.Context;
			tracker = CreateTracker(data);
		}

		protected abstract IDisposable CreateTracker(TData renderData);

		protected virtual void OnDisposing()
		{
		}

		public void Dispose()
		{
			tracker.Dispose();
			OnDisposing();
		}
	}
}
