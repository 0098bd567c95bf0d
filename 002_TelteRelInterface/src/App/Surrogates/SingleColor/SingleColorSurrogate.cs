/*
 * Keeps the GPU colour for a SingleColorPrimitiveCollection as a single vertex buffer binding
 * paired with a validity flag. When Color changes, the tracker built from
 * PrimitiveRegistrationTable.ActionsByKey calls MarkBufferStale. The next GetVertexBinding then
 * uploads the new colour and marks the binding valid, so the buffer is rewritten at most once per
 * change, no matter how often it is read. OnDisposing frees the buffer after the base cleanup.
 */
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.PresentationData.Collections;
using SharpDX.Direct3D11;
using System;
using App.Registration.Primitives;
using App.Registration.SingleColor;
using PrimitiveCollectionSurrogates;

namespace App.Surrogates.SingleColor;

internal class SingleColorSurrogate : PrimitiveCollectionSurrogate
{
    #region Private Fields

    /// <summary>
    /// A false Valid means the buffer lags behind the collection's Color; the buffer itself is
    /// reused and never recreated.
    /// </summary>
    private (bool Valid, VertexBufferBinding Value) generationalColorVbb;

    private readonly SingleColorPrimitiveCollection singlePrimitiveCollection;
    #endregion

    #region Constructors

    public SingleColorSurrogate(SingleColorPrimitiveCollection renderDataPrimitiveCollection,
        SurrogateCreationArg creationArg) : base(renderDataPrimitiveCollection, creationArg)
    {
        singlePrimitiveCollection = renderDataPrimitiveCollection;

        generationalColorVbb = SharpdxExt.CreateVbbColorValid(Device, renderDataPrimitiveCollection.Color);
    }
    #endregion

    #region Protected Methods

    /// <summary>
    /// The renderData argument is not used; the tracker sends property-name actions to this
    /// surrogate.
    /// </summary>
    protected override IDisposable CreateTracker(BasePrimitiveCollection renderData)
    {
        return new SurrogateTracker<SingleColorSurrogate, BasePrimitiveCollection>(
            this, PrimitiveRegistrationTable.ActionsByKey);
    }
    #endregion

    #region Public Methods

    public override IDisposable BindTracker(IPresentationTracker presentationTracker)
    {
        // Redraws are triggered by SingleColorRegistry.LoadedKeys, which are separate from the
        // action keys used by CreateTracker.
        return new BaseRedrawTracker(singlePrimitiveCollection, SingleColorRegistry.LoadedKeys, presentationTracker);
    }

    protected override void OnDisposing()
    {
        base.OnDisposing();

        SharpdxExt.DisposeAndNullBuffer(ref generationalColorVbb.Value);
    }

    public void MarkBufferStale()
    {
        // Only the flag changes here; the upload waits until the binding is next requested.
        generationalColorVbb.Valid = false;
    }

    public override bool IsInstanced()
    {
        return singlePrimitiveCollection.Color.IsOpaque;
    }

    public override ref VertexBufferBinding GetVertexBinding()
    {
        // Fast path: no GPU upload while the colour is unchanged since the last upload.
        if (generationalColorVbb.Valid) return ref generationalColorVbb.Value;

        var color = SharpDxConverters.ToColor4(singlePrimitiveCollection.Color);
    
        // Overwrites the existing buffer in place, so the returned binding keeps pointing at the
        // same buffer across colour changes.
        Context.UpdateSubresource(ref color, generationalColorVbb.Value.Buffer);
        
        generationalColorVbb.Valid = true;

        return ref generationalColorVbb.Value;
    }
    #endregion
}
