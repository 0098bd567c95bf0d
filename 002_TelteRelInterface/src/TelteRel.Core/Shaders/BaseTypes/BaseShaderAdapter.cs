using System;
using TelteRel.Core.DirectX;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Shaders.BaseTypes
{
	public abstract class BaseShaderAdapter : IDisposable
	{
		protected readonly Device Device;

		protected readonly DeviceContext Context;

		protected BaseShaderAdapter(DirectXCore renderCore)
		{
			Device = renderCore.Device;
			Context = renderCore.Context;
		}

		protected abstract void OnDisposing();

		public void Dispose()
		{
			OnDisposing();
		}
	}
}
