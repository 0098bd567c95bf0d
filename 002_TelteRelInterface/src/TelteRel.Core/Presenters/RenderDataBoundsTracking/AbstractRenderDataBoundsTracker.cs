/*
 * Contract shared by bounds trackers, so the container's empty tracker and the transform-based
 * trackers can be used interchangeably.
 */
using System;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;

namespace TelteRel.Core.Presenters.RenderDataBoundsTracking
{
    public abstract class AbstractRenderDataBoundsTracker : IDisposable
    {
        public abstract void UpdateFromParentTransform();
        public abstract Vector3F GetTransformedBoundsCenter();
        public abstract void SetupTransform();
        public abstract void Dispose();
    }
}
