/*
 * Bounds tracker for render data whose parent offers a bounds registration. The constructor
 * registers the data and keeps the node it gets back. Data changes and transform changes are
 * forwarded to that node as well as to the presenter observer, and disposal detaches the node. As
 * the IScaledBoundsOwner passed at registration, the tracker answers bounds queries by scaling the
 * cached initial bounds and applying the combined custom transform.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace RegisteredBounds
{
    internal class RegisteredBoundsTracker : BaseRenderDataBoundsTracker, IScaledBoundsOwner
    {
        private readonly DataNode ownNode;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RegisteredBoundsTracker(
            RenderData renderData, 
            ITransformsSource ownTransformSource, 
            PresenterCreationArg creationArg,
            ParentInfo parentInfo) 
            : base(renderData, ownTransformSource, creationArg, parentInfo)
        {
            // Passing this makes the tracker the node's IScaledBoundsOwner; the base constructor
            // has already run UpdateTransform, so transformParams is filled by now.
            ownNode = parentInfo.BoundsRegistration.RegisterData(renderData, this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            // The base call unsubscribes from property changes and drops the bounds cache from the
            // computation queue before the node leaves its parent.
            base.Dispose();
            ownNode.RemoveFromParent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private protected override void NotifyDataChanged()
        {
            // The node is told first, then the observer invalidates the data for redraw.
            ownNode.DataChanged();
            renderDataObserver.Invalidate(renderData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private protected override void OnRenderDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RenderData.Transform))
            {
                // The matrix is recomputed before the node hears of the change, so any later
                // ComputeTransformedBounds call already uses the new CustomTransform.
                UpdateTransform();
                ownNode.TransformChanged();
                renderDataObserver.InvalidateWith2DRedraw(renderData);
            }
            else if (e.PropertyName == nameof(RenderData.IsDataScaleApplicable))
            {
                renderDataObserver.InvalidateDataScaleApplicable(renderData);
            }
            else if (e.PropertyName == nameof(RenderData.IsBoundsVisible))
            {
                // Only this tracker reacts to IsBoundsVisible; UnregisteredBoundsTracker ignores
                // it.
                renderDataObserver.OnIsBoundsVisibleChanged(renderData);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ComputeTransformedBounds(in Scales scales, ref Bounds b)
        {
            // Returns false when no cache is attached or the cache has no bounds for these scales;
            // b holds the scaled bounds mapped through CustomTransform only when true is returned.
            if (initialBounds != null && initialBounds.TryGetScaledBounds(in scales, out b))
            {
                Bounds.TransformBounds(ref b, ref transformParams.CustomTransform);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Explicit interface entry used by the registration node; it forwards to the public
        /// method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IScaledBoundsOwner.TryGetTransformedBounds(in Scales scales, ref Bounds b)
            => ComputeTransformedBounds(in scales, ref b);
    }
}
