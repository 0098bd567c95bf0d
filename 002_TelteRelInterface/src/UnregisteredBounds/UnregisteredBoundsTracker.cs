/*
 * Tracker for data with no bounds registration. Data changes and transform changes only invalidate
 * the presenter observer, and a transform change also requests a 2D redraw once the matrix has
 * been recomputed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace UnregisteredBounds
{
    internal class UnregisteredBoundsTracker : BaseRenderDataBoundsTracker
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnregisteredBoundsTracker(
            RenderData renderData, 
            ITransformsSource ownTransformSource,
            PresenterCreationArg creationArg,
            ParentInfo parentInfo) 
            : base(renderData, ownTransformSource, creationArg, parentInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private protected override void NotifyDataChanged()
        {
            // Nothing else needs telling here, because no registration node exists.
            renderDataObserver.Invalidate(renderData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private protected override void OnRenderDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsBoundsVisible and any other property are ignored here, unlike in the registered
            // tracker.
            if (e.PropertyName == nameof(RenderData.Transform))
            {
                // The matrix is recomputed before the invalidation, so the redraw sees the new
                // CustomTransform.
                UpdateTransform();
                renderDataObserver.InvalidateWith2DRedraw(renderData);
            }
            
            else if (e.PropertyName == nameof(RenderData.IsDataScaleApplicable))
            {
                renderDataObserver.InvalidateDataScaleApplicable(renderData);
            }
        }
    }
}
