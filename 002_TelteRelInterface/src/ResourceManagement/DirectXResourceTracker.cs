/*
 * Lazily creates two DirectX-backed objects, an OitShaderStage and a FullScreenPassAdapter, each
 * on the first request and then cached. Each created object is also recorded in a list, so Dispose
 * releases all of them together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX;
using JetBrains.Annotations;
using FullScreenPasses;
using Transparency.Rendering;

namespace ResourceManagement
{
    /// <summary>
    /// Resources needed for specific data to be rendered by this library
    /// </summary>
    internal class DirectXResourceTracker : IDisposable
    {
        [CanBeNull]
        private OitShaderStage _oitShaderStage;

        [CanBeNull]
        private FullScreenPassAdapter _fullScreenPassAdapter;

        [NotNull]
        private readonly DirectXCore _directX;

        [NotNull]
        private readonly List<IDisposable> _createdResources;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public OitShaderStage GetSharedResource() => _oitShaderStage ?? (_oitShaderStage = CreateManagedResource(new OitShaderStage(_directX)));

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public FullScreenPassAdapter GetDeviceState() => _fullScreenPassAdapter ?? (_fullScreenPassAdapter = CreateManagedResource(new FullScreenPassAdapter(_directX)));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DirectXResourceTracker([NotNull] DirectXCore directX)
        {
            _createdResources = new List<IDisposable>();
            _directX = directX;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TCreatedResource CreateManagedResource<TCreatedResource>([NotNull] TCreatedResource resource) where TCreatedResource : IDisposable
        {
            _createdResources.Add(resource);
            return resource;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Disposes in creation order. The cache fields are not cleared, so a getter called
            // after this returns the disposed object.
            foreach (var resource in _createdResources)
            {
                resource.Dispose();
            }
        }
    }
}
