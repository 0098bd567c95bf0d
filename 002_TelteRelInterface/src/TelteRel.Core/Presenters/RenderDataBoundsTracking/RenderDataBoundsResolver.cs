/*
 * Picks the bounds tracker for a render data. When the parent info carries a bounds registration,
 * the data gets a registered tracker that reports to that registration; otherwise it gets an
 * unregistered one that only invalidates the presenter observer. The second overload also attaches
 * an initial bounds cache after construction, which queues that cache for computation.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.PresentationData.BaseTypes;
using RegisteredBounds;
using UnregisteredBounds;

namespace TelteRel.Core.Presenters.RenderDataBoundsTracking
{
    public static class RenderDataBoundsResolver
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BaseRenderDataBoundsTracker CreateBoundsManager(RenderData renderData,
            ITransformsSource ownTransformSource,
            PresenterCreationArg argument, ParentInfo parentInfo)
        {
            // The presence of a registration is the only thing that decides which tracker type is
            // built.
            if (parentInfo.BoundsRegistration == null)
                return new UnregisteredBoundsTracker(renderData, ownTransformSource, argument, parentInfo);
            return new RegisteredBoundsTracker(renderData, ownTransformSource, argument, parentInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BaseRenderDataBoundsTracker CreateBoundsManager(RenderData renderData,
            ITransformsSource ownTransformSource,
            PresenterCreationArg argument, ParentInfo parentInfo, 
            InitialBoundsCache initialBoundsCache)
        {
            BaseRenderDataBoundsTracker renderBoundTracker;
            
            if (parentInfo.BoundsRegistration == null)
                renderBoundTracker = new UnregisteredBoundsTracker(renderData, ownTransformSource, 
                    argument, parentInfo);
            else
                renderBoundTracker = new RegisteredBoundsTracker(renderData, ownTransformSource, 
                    argument, parentInfo);
            
            // Attached only after the constructor, so initialBounds is null while the constructor
            // runs; a null cache leaves nothing queued.
            renderBoundTracker.AssignInitialBounds(initialBoundsCache);
            return renderBoundTracker;
        }
    }
}
