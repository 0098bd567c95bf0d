/*
 * Ties a RenderContainer to the presenter base class. The static factory builds the tracker, and
 * its constructor attaches a ContainerDataRenderer for drawing and a bounds tracker whose members
 * do nothing, so the container takes no part in transform or bounds updates. Opacity is read from
 * the container itself.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.PresentationData.Container;
using ContainerRendering;

namespace ContainerPresenters
{
    internal class RenderContainerTracker : BaseRenderDataTracker<RenderContainer>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RenderContainerTracker Create(RenderContainer container, PresenterCreationArg args)
            => new RenderContainerTracker(container, args);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RenderContainerTracker(RenderContainer container, PresenterCreationArg args)
            : base(container, args)
        {
            // DataIndex is available here because the base constructor runs before this body.
            DataRenderer = new ContainerDataRenderer(container, DataIndex, args);
            BoundsTracker = new EmptyBoundsTracker();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsOpaque() => RenderData.GetIsOpaque();
        
        
        /// <summary>
        /// Stub tracker: every member is a no-op, and the bounds center it reports is always the
        /// fixed unit-X vector, not a value computed from the container.
        /// </summary>
        private class EmptyBoundsTracker : AbstractRenderDataBoundsTracker
        {
            [MethodImpl(MethodImplOptions.NoInlining)] public override void UpdateFromParentTransform() { }
            [MethodImpl(MethodImplOptions.NoInlining)] public override TelteRel.Interface.Data.Vector3F GetTransformedBoundsCenter()
                => TelteRel.Interface.Data.Vector3F.UnitX;
            [MethodImpl(MethodImplOptions.NoInlining)] public override void SetupTransform() { }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void Dispose() { }
        }
    }
}
