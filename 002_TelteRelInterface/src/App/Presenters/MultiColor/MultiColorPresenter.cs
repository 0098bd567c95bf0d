/*
 * Presents a MultiColorPrimitive. The constructor sets up a redraw tracker over the registry's
 * redraw property names. It then engages a shared surrogate, whose initial bounds cache feeds the
 * bounds manager and whose meshes feed the MultiColorRenderer. Finally it subscribes so that
 * bounds follow mesh transform changes. Dispose undoes these steps after the base dispose and
 * releases the surrogate last. GetTransform returns the combined geometry and object transform by
 * reference.
 */
using System.Diagnostics.CodeAnalysis;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Primitives;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using App.Rendering.MultiColor;
using MultiColorSurrogates;
using RedrawRegistration;

namespace App.Presenters.MultiColor;

internal class MultiColorPresenter : BaseRenderDataTracker<MultiColorPrimitive>, ITransformsSource
{
    #region Private Fields

    private readonly BaseRedrawTracker meshDataUpdateHandler;

    /// <summary>
    /// Backing storage for GetTransform's ref return, so it must be a field and not a local; each
    /// call overwrites it.
    /// </summary>
    private Matrix4F chachedTransform;

    #endregion

    #region Constructors

    [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
    public MultiColorPresenter(MultiColorPrimitive renderData,
        PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
        : base(renderData, presenterCreationArg)
    {
        meshDataUpdateHandler = new BaseRedrawTracker(renderData, RedrawRegistry.RedrawPropertyNames, presenterCreationArg.PresentationTracker);

        // Engaged before the bounds manager and renderer because both take data from this
        // surrogate.
        var surrogate = SurrogateManager.EngageSurrogate<MultiColorPrimitiveSurrogate>(RenderData);

        BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(
            renderData, this, presenterCreationArg, parentInfo, surrogate.InitialBoundsCache);

        DataRenderer = new MultiColorRenderer(
            renderData, DataIndex, presenterCreationArg, surrogate.Meshes);

        renderData.MeshTransformChanged += UpdateBoundsFromParentTransform;
    }
    #endregion

    #region Public Methods

    public override void Dispose()
    {
        base.Dispose();

        RenderData.MeshTransformChanged -= UpdateBoundsFromParentTransform;

        meshDataUpdateHandler.Dispose();

        // Pairs with EngageSurrogate in the constructor and comes after the event is unsubscribed.
        SurrogateManager.ReleaseSurrogate(RenderData);
    }

    public ref Matrix4F GetTransform()
    {
        RenderData.GetGeometryTransforms(out var matrix);
        // Matrix products depend on order: the geometry transform is the left operand and the
        // primitive's transform the right.
        Matrix4F.MultiplyTo(ref matrix, ref RenderData.GetTransformRef(), out chachedTransform);

        return ref chachedTransform;
    }
    #endregion

    #region Protected Methods

    protected override bool IsOpaque()
    {
        // Exact comparison, so an opacity of 0.999 already counts as not opaque.
        return RenderData.Opacity == 1;
    }
    #endregion

    #region Private Methods

    private void UpdateBoundsFromParentTransform()
    {
        BoundsTracker.UpdateFromParentTransform();
    }
    #endregion
}
