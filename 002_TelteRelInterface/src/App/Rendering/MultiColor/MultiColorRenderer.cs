/*
 * Draws a MultiColorPrimitive through BasePrimitiveRenderer.RenderShape, choosing the colour
 * buffer for each pass. The pick pass binds PickIndexVbb for both faces and edges. The opaque and
 * translucent passes are identical: per-vertex colours come from the mesh data surrogate and gray
 * is used for edges drawn over faces. All three passes use opacity 1.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using System.Diagnostics.CodeAnalysis;
using TelteRel.Interface.PresentationData.Primitives;
using ColoredMeshSurrogates;

namespace App.Rendering.MultiColor;

internal class MultiColorRenderer : BasePrimitiveRenderer<MultiColorPrimitive, ColoredMeshDataSurrogate>
{
    #region Private Fields

    private readonly MeshTracker<MultiColorPrimitive,
            ColoredMeshDataSurrogate> meshTracker;
    #endregion

    #region Constructors

    [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
    public MultiColorRenderer(MultiColorPrimitive renderData, int dataIndex,
        PresenterCreationArg presenterCreationArg, 
        MeshTracker<MultiColorPrimitive, ColoredMeshDataSurrogate> meshTracker) : base(renderData, dataIndex, presenterCreationArg, meshTracker)
    {
        // A second reference kept so each pass can read DataSurrogate.ColorsVbb, because the base
        // class keeps its copy private.
        this.meshTracker = meshTracker;
    }
    #endregion

    #region Public Methods

    public override void RenderPickmap(DrawCallInfo drawCallInfo)
    {
        RenderShape(drawCallInfo, PickIndexVbb, PickIndexVbb, 1);
    }

    public override void RenderOpaque(DrawCallInfo drawCallInfo)
    {
        // With Wireframe alone, RenderShape draws edges in ColorsVbb; gray applies only when faces
        // are also drawn.
        RenderShape(drawCallInfo, meshTracker.DataSurrogate.ColorsVbb, GrayColorVbb, 1);
    }

    public override void RenderTranslucent(DrawCallInfo drawCallInfo)
    {
        RenderShape(drawCallInfo, meshTracker.DataSurrogate.ColorsVbb, GrayColorVbb, 1);
    }
    #endregion
}
