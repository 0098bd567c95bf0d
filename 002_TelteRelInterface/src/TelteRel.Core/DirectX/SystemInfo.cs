/*
 * Reports whether the default graphics adapter can be used as hardware: false for a WARP software
 * adapter or when device creation fails with the Unsupported result code, true when a device can
 * be created.
 */
using TelteRel.Graphics.AdapterCache;
using SharpDX.DXGI;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.DirectX
{
    public static class SystemInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsDefaultHardwareSupportDirectXFeatureLevel11()
        {
            using (var adapter = AdapterDeviceManager.GetDefaultAdapter())
            {
                var coreDescription = new CoreDescription(adapter.Description);
                if (coreDescription.IsWarp)
                {
                    return false;
                }
                try
                {
                    // The device is created only as a probe and disposed at once; the adapter
                    // itself is released by the using block.
                    AdapterDeviceManager.CreateDevice(adapter).Dispose();
                }
                catch (SharpDX.SharpDXException exception)
                {
                    if (exception.ResultCode.Code == ResultCode.Unsupported.Code)
                    {
                        return false;
                    }
                    // Any other SharpDX failure is rethrown with its original stack.
                    throw;
                }
            }

            return true;
        }
    }
}
