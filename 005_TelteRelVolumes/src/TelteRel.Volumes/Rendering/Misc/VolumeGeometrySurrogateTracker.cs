using System;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Volumes.Geometry;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Surrogates;

namespace TelteRel.Volumes.Rendering.Misc
{
    public class VolumeGeometrySurrogateTracker : BaseSurrogateTracker<VolumeRenderData, VolumeGeometrySurrogate, VolumeGeometry>
    {
        public readonly BaseRenderDataBoundsTracker BoundsTracker;

        public VolumeGeometrySurrogateTracker(VolumeRenderData renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
            : base(renderData, presenterCreationArg.ChartCore, presenterCreationArg.PresentationTracker, data => data.Geometry)
        {
            BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(renderData, null, presenterCreationArg, parentInfo);
        }

        public bool IsValidForRendering => Surrogate != null && Surrogate.IsValidForRendering;

        public override void Dispose()
        {
            BoundsTracker.Dispose();
            base.Dispose();
        }

        protected override void EngageInner()
        {
            Instance.MeshChanged += OnMeshChanged;
            BoundsTracker.SetInitialBoundsKeeper(Surrogate.InitialBoundsCache);
        }

        protected override void ResetInner(VolumeGeometry lastObject, VolumeGeometrySurrogate lastSurrogate)
        {
            lastObject.MeshChanged -= OnMeshChanged;
            Instance.MeshChanged += OnMeshChanged;
            BoundsTracker.SetInitialBoundsKeeper(Surrogate.InitialBoundsCache);
        }

        protected override void ReleaseInner(bool isDisposing)
        {
            if (!isDisposing)
                BoundsTracker.SetInitialBoundsKeeper(null);
            Instance.MeshChanged -= OnMeshChanged;
        }

        private void OnMeshChanged(object sender, EventArgs e)
        {
            PresentationTracker.PresentationChanged();
        }
    }
}
