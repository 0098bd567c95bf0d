/*
 * Draws a SingleColorPrimitive through RenderShape, taking the mesh tracker from its surrogate.
 * The pick pass uses PickIndexVbb with opacity 1. The opaque and translucent passes are identical:
 * they use the surrogate's colour binding and the colour's opacity as material opacity. Every pass
 * uses gray for edges over faces.
 */
using TelteRel.Core.Presenters;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.PresentationData.Primitives;
using System.Diagnostics.CodeAnalysis;
using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Primitives;

public class SingleColorRenderer : BasePrimitiveRenderer<SingleColorPrimitive, MeshDataSurrogate>
{
    #region Private Fields

    private readonly SingleColorPrimitiveSurrogate dataSurrogate;
    #endregion

    #region Constructors

    public SingleColorRenderer(SingleColorPrimitive renderData, int dataIndex,
        PresenterCreationArg presenterCreationArg, SingleColorPrimitiveSurrogate dataSurrogate)
        : base(renderData, dataIndex, presenterCreationArg, dataSurrogate.MeshTracker)
    {
        // Kept so each pass can fetch the colour binding, which the surrogate may re-upload when
        // the colour changes.
        this.dataSurrogate = dataSurrogate;
    }
    #endregion

    #region Public Methods

    public override void RenderPickmap(DrawCallInfo drawCallInfo)
    {
        // Gray applies only when faces are drawn; with Wireframe alone the edges get PickIndexVbb.
        RenderShape(drawCallInfo, PickIndexVbb, GrayColorVbb, 1f);
    }

    public override void RenderOpaque(DrawCallInfo drawCallInfo)
    {
        RenderShape(drawCallInfo, dataSurrogate.GetColorBinding(), GrayColorVbb, RenderData.Color.GetOpacity());
    }

    public override void RenderTranslucent(DrawCallInfo drawCallInfo)
    {
        RenderShape(drawCallInfo, dataSurrogate.GetColorBinding(), GrayColorVbb, RenderData.Color.GetOpacity());
    }
    #endregion
}
