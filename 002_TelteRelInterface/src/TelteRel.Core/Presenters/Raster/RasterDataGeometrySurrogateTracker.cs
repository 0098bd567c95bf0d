/*
 * Tracks the Geometry of a raster render data object through the shared surrogate tracker base and
 * passes each MeshChanged event from the tracked geometry on as a presentation change. It also
 * owns a bounds tracker that is given the current surrogate's initial-bounds cache whenever a
 * geometry is engaged or replaced.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.Geometry;
using TelteRel.Interface.PresentationData;
using System;

namespace TelteRel.Core.Presenters.Raster
{
    public class RasterDataGeometrySurrogateTracker : BaseSurrogateTracker<RasterDataBase, TextureGeometrySurrogate, TextureGeometry>
    {
        public readonly BaseRenderDataBoundsTracker BoundsTracker;

        public RasterDataGeometrySurrogateTracker(RasterDataBase renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
            : base(renderData, presenterCreationArg.ChartCore, presenterCreationArg.PresentationTracker, x => x.Geometry)
        {
            // Created with a null second argument, from the same creation and parent information
            // passed to this tracker.
            BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(renderData, null, presenterCreationArg, parentInfo);
        }

        protected override void EngageInner()
        {
            Instance.MeshChanged += OnMeshChanged;
            BoundsTracker.SetInitialBoundsKeeper(Surrogate.InitialBoundsCache);
        }

        protected override void ResetInner(TextureGeometry lastObject, TextureGeometrySurrogate lastSurrogate)
        {
            // Detaching from the previous geometry before the base swaps objects keeps the old
            // mesh from raising presentation changes later.
            lastObject.MeshChanged -= OnMeshChanged;
            base.ResetInner(lastObject, lastSurrogate);
            Instance.MeshChanged += OnMeshChanged;
            BoundsTracker.SetInitialBoundsKeeper(Surrogate.InitialBoundsCache);
        }

        protected override void ReleaseInner(bool isDisposing)
        {
            // When not disposing, the bounds tracker stops using the surrogate's cache; during
            // disposal it is left as it is.
            if (!isDisposing)
                BoundsTracker.SetInitialBoundsKeeper(null);
            Instance.MeshChanged -= OnMeshChanged;
            base.ReleaseInner(isDisposing);
        }

        private void OnMeshChanged(object sender, EventArgs e)
        {
            PresentationTracker.PresentationChanged();
        }
    }
}
