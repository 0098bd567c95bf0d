/*
 * Hands out structured unordered-access views for compute work. Requests up to 7864320 elements
 * share one lazily created view, and larger ones get a dedicated view. Each new view is filled
 * once by initShader, which reads its element count from the constant buffer the owner passes in.
 * A UavLease records ownership, so disposing it frees only a dedicated view; the shared one lives
 * until this provider is disposed.
 */
using System;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Interface.Utilities;
using ComputeData;
using Localization;
using ShaderContainers;
using global::SharpDX.Direct3D11;

namespace Compute
{
	internal class ScratchUavProvider : IDisposable
	{
		public ScratchUavProvider(Device device, ComputeConstantBuffer<ComputeParams> computeParams)
		{
			this.device = device;
			this.initShader = new global::SharpDX.Direct3D11.ComputeShader(device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1200)), null);
			this.computeParams = computeParams;
		}

		public void Dispose()
		{
			UnorderedAccessView unorderedAccessView = this.sharedUav;
			if (unorderedAccessView != null)
			{
				unorderedAccessView.Dispose();
			}
			this.initShader.Dispose();
		}

		private UnorderedAccessView GetSharedUav()
		{
			// The init dispatch runs only when the view is created, so later leases see whatever
			// earlier work left in it.
			return this.sharedUav ?? (this.sharedUav = this.CreateUav(7864320));
		}

		/// <summary>
		/// Overwrites the shared constant buffer and the bound compute shader, and leaves slot 0
		/// empty, so callers must rebind their own state afterwards.
		/// </summary>
		private UnorderedAccessView CreateUav(int size)
		{
			var uav = TelteRel.Core.DirectX.Utils.SharpdxExt.Compute.CreateStructuredUav(this.device, size, 4);
			ComputeShaderStage computeShader = this.device.ImmediateContext.ComputeShader;
			computeShader.SetUnorderedAccessView(0, uav);
			computeShader.Set(this.initShader);
			var parameters = new ComputeParams(size);
			this.computeParams.Set(ref parameters);
			this.device.ImmediateContext.Dispatch(MathExt.GetBiggerOrEqualMultiplier(size, 256), 1, 1);
			computeShader.SetUnorderedAccessView(0, null);
			return uav;
		}

		public ScratchUavProvider.UavLease AcquireUav(int size)
		{
			// Sizes count 4-byte elements, so 31457280 bytes equals the shared view's 7864320
			// elements; a request for 8000000 elements takes the dedicated path.
			if (31457280 < size * 4)
			{
				return new ScratchUavProvider.UavLease(this.CreateUav(size), true);
			}
			return new ScratchUavProvider.UavLease(this.GetSharedUav(), false);
		}

		private readonly Device device;

		private UnorderedAccessView sharedUav;

		private readonly global::SharpDX.Direct3D11.ComputeShader initShader;

		private readonly ComputeConstantBuffer<ComputeParams> computeParams;

		internal struct UavLease : IDisposable
		{
			public UavLease(UnorderedAccessView uav, bool ownsUav)
			{
				this.Uav = uav;
				this.ownsUav = ownsUav;
			}

			public void Dispose()
			{
				if (this.ownsUav)
				{
					this.Uav.Dispose();
				}
			}

			public readonly UnorderedAccessView Uav;

			private readonly bool ownsUav;
		}
	}
}
