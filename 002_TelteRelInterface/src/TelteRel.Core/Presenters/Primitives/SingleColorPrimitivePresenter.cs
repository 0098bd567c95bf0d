/*
 * Presents any SingleColorPrimitive subtype. It engages the primitive's shared surrogate, builds a
 * bounds manager from the surrogate's initial bounds cache, and asks the injected rendererResolver
 * for the renderer. A nested redraw tracker requests redraws when watched properties change and
 * also on mesh and mesh-transform events. The presenter itself subscribes to transform changes to
 * update bounds, so one transform change both redraws and rebounds. Dispose runs the base dispose,
 * then unsubscribes, disposes the tracker and releases the surrogate. GetTransform combines
 * geometry and object transforms into a field returned by reference.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Primitives;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using App.Registration.SingleColor;

namespace TelteRel.Core.Presenters.Primitives
{
    public class SingleColorPrimitivePresenter<T> : BaseRenderDataTracker<T>, ITransformsSource
        where T : SingleColorPrimitive
    {
        #region Private Fields

        private readonly BaseRedrawTracker meshDataUpdateHandler;

        private Matrix4F chachedTransform;

        #endregion


        #region Constructors

        /// <summary>
        /// rendererResolver lets callers supply any SingleColorRenderer, built from the primitive,
        /// DataIndex, creation argument and surrogate.
        /// </summary>
        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        public SingleColorPrimitivePresenter(
            T renderData,
            PresenterCreationArg presenterCreationArg, 
            ParentInfo parentInfo,
            Func<T, int, PresenterCreationArg,
                SingleColorPrimitiveSurrogate, SingleColorRenderer> rendererResolver)
            : base(renderData, presenterCreationArg)
        {
            meshDataUpdateHandler = new SingleColorRedrawTracker(renderData, presenterCreationArg.PresentationTracker);

            // Engaged before the bounds manager and renderer, which both read from it; released
            // last in Dispose.
            var surrogate = SurrogateManager.EngageSurrogate<SingleColorPrimitiveSurrogate>(renderData);

            BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(
                renderData, this, presenterCreationArg, parentInfo, surrogate.InitialBoundsCache);

            DataRenderer = rendererResolver(renderData, DataIndex, presenterCreationArg, surrogate);

            // Handled separately from the tracker's own subscription: this one updates bounds and
            // the tracker's one redraws.
            renderData.MeshTransformChanged += UpdateBoundsFromParentTransform;
        }
        #endregion

        #region Public Methods

        public override void Dispose()
        {
            base.Dispose();
            
            RenderData.MeshTransformChanged -= UpdateBoundsFromParentTransform;
            
            meshDataUpdateHandler.Dispose();

            // Matches the EngageSurrogate call in the constructor.
            SurrogateManager.ReleaseSurrogate(RenderData);
        }

        public ref Matrix4F GetTransform()
        {
            RenderData.GetGeometryTransforms(out var matrix);
            // Geometry transform times the primitive's transform, written into the cached field
            // that the ref return needs.
            Matrix4F.MultiplyTo(ref matrix, ref RenderData.GetTransformRef(), out chachedTransform);

            return ref chachedTransform;
        }
        #endregion

        #region Protected Methods

        protected override bool IsOpaque()
        {
            // Follows the colour's own opacity, unlike the multi-colour presenter's Opacity == 1
            // check.
            return RenderData.Color.IsOpaque;
        }
        #endregion

        #region Private Methods

        private void UpdateBoundsFromParentTransform()
        {
            BoundsTracker.UpdateFromParentTransform();
        }
        #endregion

        /// <summary>
        /// Extends the base property-key redraw with redraws on mesh replacement and mesh-transform
        /// changes.
        /// </summary>
        private class SingleColorRedrawTracker : BaseRedrawTracker
        {
            #region Private Fields

            private readonly SingleColorPrimitive primitive;
            #endregion

            #region Constructors

            public SingleColorRedrawTracker(SingleColorPrimitive primitive, IPresentationTracker presentationTracker)
                : base(primitive, SingleColorRegistry.LoadedKeys, presentationTracker)
            {
                this.primitive = primitive;

                primitive.MeshChanged += SingleColorPrimitive_MeshChanged;
                primitive.MeshTransformChanged += Primitive_MeshTransformChanged;
            }
            #endregion

            #region Private Methods

            private void SingleColorPrimitive_MeshChanged()
            {
                Redraw();
            }

            private void Primitive_MeshTransformChanged()
            {
                Redraw();
            }
            #endregion

            #region Public Methods

            /// <summary>
            /// Unsubscribes both handlers so the primitive no longer holds references to this
            /// tracker.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();

                primitive.MeshChanged -= SingleColorPrimitive_MeshChanged;
                primitive.MeshTransformChanged -= Primitive_MeshTransformChanged;
            }
            #endregion
        }
    }
}
