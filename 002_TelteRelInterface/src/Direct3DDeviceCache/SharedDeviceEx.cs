/*
 * Shares one Direct3D 9Ex device among callers through counted leases. On the first request,
 * GetLease creates the device on the adapter whose DeviceId matches the requested id and wraps it
 * in a SharedDevice that counts outstanding leases. Later requests for the same id get another
 * lease on that device, while a request for a different id gets null as long as a device is held.
 * Disposing a lease calls back into the owning cache, which lowers the count. When the count
 * reaches zero, the device is disposed and the slot is cleared, so the next GetLease builds a new
 * device. The single cache instance is created in the static constructor.
 */
using System;
using System.Runtime.CompilerServices;
using SharpDX.Direct3D9;

namespace Direct3DDeviceCache
{
    class DeviceCache
    {
        private SharedDevice sharedDevice;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DeviceCache GetInstance()
        {
            // Returns the one instance that the static constructor creates.
            return instance;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDeviceLease GetLease(int deviceId)
        {
            // No device is held yet, so one is created for this id.
            if (sharedDevice == null)
            {
                DeviceEx device = CreateDevice(deviceId);
                if (device == null)
                {
                    // A null result means no adapter reported this device id.
                    return null;
                }
                sharedDevice = new SharedDevice(device, deviceId, this);
                return sharedDevice.CreateLease();
            }
            // Only one device is held at a time. A lease for another id is refused with null until
            // every lease on the current device has been disposed.
            if (sharedDevice.AdapterId == deviceId)
            {
                return sharedDevice.CreateLease();
            }
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DeviceEx CreateDevice(int deviceId)
        {
            using (var direct3DEx = new Direct3DEx())
            {
                // -1 marks that no adapter matched. The loop stops at the first match.
                int adapterIndex = -1;
                for (int i = 0; i < direct3DEx.AdaptersEx.Count; i++)
                {
                    // Adapters are matched by their hardware DeviceId, not by their index.
                    if (direct3DEx.AdaptersEx[i].Details.DeviceId == deviceId)
                    {
                        adapterIndex = i;
                        break;
                    }
                }
                if (adapterIndex < 0)
                {
                    return null;
                }

                // The back buffer is a 1x1 windowed buffer. In windowed mode, Unknown format takes
                // the current display format. No window handle is passed to the device below.
                var presentParameters = new PresentParameters
                {
                    Windowed = true,
                    SwapEffect = SwapEffect.Discard,
                    PresentationInterval = PresentInterval.Default,
                    BackBufferHeight = 1,
                    BackBufferWidth = 1,
                    BackBufferFormat = Format.Unknown,
                };

                // Multithreaded makes Direct3D 9 guard the device for calls from several threads.
                // FpuPreserve stops Direct3D from changing the FPU precision of the calling
                // thread.
                return new DeviceEx(direct3DEx, adapterIndex, SharpDX.Direct3D9.DeviceType.Hardware, IntPtr.Zero,
                    CreateFlags.HardwareVertexProcessing |
                    CreateFlags.FpuPreserve |
                    CreateFlags.Multithreaded,
                    presentParameters);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseDevice()
        {
            // The slot is cleared only when the last lease is gone, so the next GetLease creates a
            // fresh device.
            if (sharedDevice.Release())
            {
                sharedDevice = null;
            }
        }
        private class SharedDevice
        {
            public readonly DeviceEx Device;
            public readonly int AdapterId;
            private readonly DeviceCache owner;
            /// <summary>
            /// Counts the leases handed out and not yet disposed.
            /// </summary>
            private int leaseCount;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetLeaseCount()
            {
                return leaseCount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SetLeaseCount(int value)
            {
                leaseCount = value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public SharedDevice(DeviceEx device, int adapterId, DeviceCache owner)
            {
                Device = device;
                AdapterId = adapterId;
                this.owner = owner;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public IDeviceLease CreateLease()
            {
                int queryCount = GetLeaseCount();
                SetLeaseCount(queryCount + 1);
                return new DeviceLease(Device, owner);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Release()
            {
                int queryCount = GetLeaseCount();
                SetLeaseCount(queryCount - 1);
                // When the count reaches zero, the device is disposed here, and true tells the
                // cache to drop this SharedDevice.
                if (GetLeaseCount() == 0)
                {
                    Device.Dispose();
                    return true;
                }
                return false;
            }
        }
        private class DeviceLease : IDeviceLease, IDisposable
        {
            private DeviceCache owner;
            private readonly DeviceEx device;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DeviceEx GetDevice()
            {
                return device;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal DeviceLease(DeviceEx device, DeviceCache owner)
            {
                this.owner = owner;
                this.device = device;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                // The owner is cleared after the first release, so disposing the same lease twice
                // lowers the count only once.
                if (owner == null)
                {
                    return;
                }
                owner.ReleaseDevice();
                owner = null;
            }
        }
        /// <summary>
        /// Callers get leases through this interface, which exposes only the device and disposal.
        /// </summary>
        public interface IDeviceLease : IDisposable
        {
            DeviceEx GetDevice();
        }
        private static readonly DeviceCache instance;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeviceCache()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DeviceCache()
        {
            instance = new DeviceCache();
        }
    }
}
