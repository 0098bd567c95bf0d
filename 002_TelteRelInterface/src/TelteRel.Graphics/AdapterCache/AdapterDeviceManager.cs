/*
 * Keeps a process-wide, reference-counted list of DirectXCore objects, each tied to the thread
 * that created it and to an adapter device id. GetOrCreateCore returns the calling thread's cached
 * core and adds a reference, or builds a core on the first enumerated DXGI adapter and caches it.
 * ReleaseCore drops a reference and removes the entry when CacheEntry reports so. Static helpers
 * enumerate adapters and create Direct3D 11 devices with BGRA support at feature level 11.0.
 */
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.DirectX;
using System;
using System.Collections.Generic;
using System.Threading;
using D3D11 = SharpDX.Direct3D11;
using FeatureLevel = SharpDX.Direct3D.FeatureLevel;
using DXGI = SharpDX.DXGI;

namespace TelteRel.Graphics.AdapterCache
{
    internal class AdapterDeviceManager
    {
        /// <summary>
        /// Created once in the static constructor and returned by GetInstance.
        /// </summary>
        private static readonly AdapterDeviceManager instance;

        private readonly List<CacheEntry<DirectXCore>> cores;

        public static AdapterDeviceManager GetInstance() => instance;

        private AdapterDeviceManager()
        {
            this.cores = new List<CacheEntry<DirectXCore>>();
        }

        public void ReleaseCore(DirectXCore core)
        {
            for (int index = 0; index < this.cores.Count; index++)
            {
                CacheEntry<DirectXCore> entry = this.cores[index];
                // Only the first entry holding this core is touched; the entry leaves the list
                // when RemoveReference returns true.
                if (entry.Value == core)
                {
                    if (entry.RemoveReference())
                    {
                        this.cores.RemoveAt(index);
                    }
                    return;
                }
            }
            // A core not found in the list is released at once.
            core.Release();
        }

        public DirectXCore GetOrCreateCore(VideoAdapterInfo? adapterInfo)
        {
            // Only the default adapter is handled, so any non-null adapterInfo throws
            // NotSupportedException.
            if (adapterInfo != null)
            {
                throw new NotSupportedException();
            }

            DirectXCore found;
            DirectXCore threadCore = null;
            Thread currentThread = Thread.CurrentThread;
            // Scans every entry and keeps the last core owned by the calling thread.
            foreach (CacheEntry<DirectXCore> entry in this.cores)
            {
                DirectXCore core = entry.Value;
                if (core.OwnerThread == currentThread)
                {
                    threadCore = core;
                }
            }
            if (threadCore == null)
            {
                // The adapter is disposed when the block ends, after any new core has been built
                // from it.
                using (DXGI.Adapter adapter = GetDefaultAdapter())
                {
                    if (this.TryFindCore(adapter.Description.DeviceId, currentThread, out found))
                    {
                        return found;
                    }
                    DirectXCore created = this.CreateCore(adapter);
                    this.cores.Add(new CacheEntry<DirectXCore>(created));
                    return created;
                }
            }
            // A core owned by this thread exists, so searching by its device id and thread finds
            // an entry and adds a reference to it.
            if (this.TryFindCore(threadCore.Description.DeviceId, currentThread, out found))
            {
                return found;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// For each adapter in order, checks the exact device id when one is set and then whether
        /// the description contains Name; returns null when no adapter matches.
        /// </summary>
        private static DXGI.Adapter FindAdapter(DXGI.Adapter[] adapters, VideoAdapterInfo adapterInfo)
        {
            foreach (DXGI.Adapter adapter in adapters)
            {
                DXGI.AdapterDescription description = adapter.Description;
                if (adapterInfo.ExactDeviceId != null && description.DeviceId == adapterInfo.ExactDeviceId)
                {
                    return adapter;
                }
                if (description.Description.Contains(adapterInfo.Name))
                {
                    return adapter;
                }
            }
            return null;
        }

        public static DXGI.Adapter GetDefaultAdapter()
        {
            using (DXGI.Factory1 factory = new DXGI.Factory1())
            {
                // Index 0 is the first adapter enumerated; the factory is disposed here, but the
                // caller must dispose the returned adapter.
                return factory.GetAdapter1(0);
            }
        }

        public static D3D11.Device CreateDevice(DXGI.Adapter adapter)
        {
            // BGRA support is what Direct2D interop on this device needs; only feature level 11.0
            // is requested, so creation fails on hardware below it.
            return new D3D11.Device(adapter, D3D11.DeviceCreationFlags.BgraSupport, new FeatureLevel[]
            {
                FeatureLevel.Level_11_0
            });
        }

        internal DirectXCore CreateCore(DXGI.Adapter adapter)
        {
            DXGI.AdapterDescription adapterDescription = adapter.Description;
            CoreDescription description = new CoreDescription(adapterDescription);
            // When IsWarp is set, the device is created by driver type Warp instead of on the
            // adapter, with the same flags and feature level.
            return new DirectXCore(description.IsWarp ?
                new D3D11.Device(SharpDX.Direct3D.DriverType.Warp, D3D11.DeviceCreationFlags.BgraSupport, new FeatureLevel[]
                {
                    FeatureLevel.Level_11_0
                }) :
                CreateDevice(adapter), description);
        }

        /// <summary>
        /// Requires both the owner thread and the device id to match, and adds a reference to the
        /// first matching entry; otherwise core is set to null and false is returned.
        /// </summary>
        internal bool TryFindCore(int deviceId, Thread thread, out DirectXCore core)
        {
            foreach (CacheEntry<DirectXCore> entry in this.cores)
            {
                DirectXCore candidate = entry.Value;
                if (candidate.OwnerThread == thread && candidate.Description.DeviceId == deviceId)
                {
                    entry.AddReference();
                    core = candidate;
                    return true;
                }
            }
            core = null;
            return false;
        }

        private static VideoAdapterInfo[] GetVideoAdapters()
        {
            // Each adapter is disposed right after conversion, so the returned array holds no DXGI
            // objects.
            DXGI.Adapter[] adapters = GetAdapters();
            VideoAdapterInfo[] result = new VideoAdapterInfo[adapters.Length];
            for (int index = 0; index < adapters.Length; index++)
            {
                DXGI.Adapter adapter = adapters[index];
                result[index] = ToVideoAdapterInfo(adapter);
                adapter.Dispose();
            }
            return result;
        }

        private static DXGI.Adapter[] GetAdapters()
        {
            using (DXGI.Factory1 factory = new DXGI.Factory1())
            {
                return factory.Adapters;
            }
        }

        static AdapterDeviceManager()
        {
            AdapterDeviceManager.instance = new AdapterDeviceManager();
        }

        internal static VideoAdapterInfo ToVideoAdapterInfo(DXGI.Adapter adapter)
        {
            DXGI.AdapterDescription description = adapter.Description;
            // Only the device id and the description text are kept.
            return new VideoAdapterInfo(description.DeviceId, description.Description);
        }

    }
}
