/*
 * Wraps one Direct3D 11 device with its immediate context, a Direct2D layer built on the same
 * device, the adapter description, and a table that maps each Multisampling level to a sample
 * description. The constructor records the creating thread as the owner, and the adapter cache
 * uses that thread to match cores to callers. Release disposes the Direct2D objects first, then
 * the context and the device, skipping those two when the device is already disposed.
 */
namespace TelteRel.Core.DirectX
{
 using System.Threading;
 using System.Runtime.CompilerServices;
 using TelteRel.Core.BaseTypes.Exceptions;
 using TelteRel.Interface.UtilityTypes;
 using Localization;
 using ReleaseContracts;
 using Graphical = SharpDX.Direct3D11;
 using DXGI = SharpDX.DXGI;
 using System;
 using System.Collections.Generic;



	public class DirectXCore : IReleasable
	{

		private readonly Dictionary<Multisampling, DXGI.SampleDescription> samplings;

		internal readonly Thread OwnerThread;

		public readonly Graphical.Device Device;

		public readonly Graphical.DeviceContext Context;

		public readonly Direct2DCore Direct2DCore;

		public readonly CoreDescription Description;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DirectXCore(Graphical.Device device, CoreDescription description)
		{
			Device = device;
			Context = Device.ImmediateContext;
			OwnerThread = Thread.CurrentThread;
			// The queried DXGI interface is needed only to build the Direct2D layer and is
			// disposed when the block ends.
			using (DXGI.Device dxgiDevice = Device.QueryInterface<DXGI.Device>())
			{
				this.Direct2DCore = new Direct2DCore(dxgiDevice);
			}
			// Runs after Device is assigned because the quality checks query it, so construction
			// throws when single-sample rendering is unsupported.
			samplings = CreateSamplings();
			Description = description;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Release()
		{
			this.Direct2DCore.Dispose();
			if (!Device.IsDisposed)
			{
				Context.Dispose();
				Device.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DXGI.SampleDescription GetNearestSampling(Multisampling multisampling)
		{
			// Holds a key for each of the four levels added in CreateSamplings; any other value
			// throws KeyNotFoundException.
			return samplings[multisampling];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<Multisampling, DXGI.SampleDescription> CreateSamplings()
        {
            Dictionary<Multisampling, DXGI.SampleDescription> result = new Dictionary<Multisampling, DXGI.SampleDescription>();
            int levels = Device.CheckMultisampleQualityLevels(DXGI.Format.B8G8R8A8_UNorm, 1);
            if (levels > 0)
            {
                // With levels at least 1, Math.Min(levels - 1, 0) is always 0, so the one-sample
                // entry uses quality 0.
                result.Add(Multisampling.Off, new DXGI.SampleDescription(1, Math.Min(levels - 1, 0)));
            }
            else
            {
                // Raised when the device reports no quality levels for single-sample B8G8R8A8
                // rendering.
                throw new HardwareNotSupportedChartException(StringTable.GetString(6592));
            }
            levels = Device.CheckMultisampleQualityLevels(DXGI.Format.B8G8R8A8_UNorm, 2);
            if (levels > 0)
            {
                // Quality is the highest reported level capped at the sample count; for example, 5
                // levels for 2 samples gives Math.Min(4, 2) = 2.
                result.Add(Multisampling.Low2X, new DXGI.SampleDescription(2, Math.Min(levels - 1, 2)));
            }
            else
            {
                // An unsupported count reuses the next lower entry, so when 2x, 4x and 8x all
                // report 0 levels, every key holds the one-sample description.
                result.Add(Multisampling.Low2X, result[Multisampling.Off]);
            }
            levels = Device.CheckMultisampleQualityLevels(DXGI.Format.B8G8R8A8_UNorm, 4);
            if (levels > 0)
            {
                result.Add(Multisampling.Middle4X, new DXGI.SampleDescription(4, Math.Min(levels - 1, 4)));
            }
            else
            {
                result.Add(Multisampling.Middle4X, result[Multisampling.Low2X]);
            }
            levels = Device.CheckMultisampleQualityLevels(DXGI.Format.B8G8R8A8_UNorm, 8);
            if (levels > 0)
            {
                result.Add(Multisampling.High8X, new DXGI.SampleDescription(8, Math.Min(levels - 1, 8)));
            }
            else
            {
                result.Add(Multisampling.High8X, result[Multisampling.Middle4X]);
            }
            return result;
        }

    }
}
