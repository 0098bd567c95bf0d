/*
 * Provides the shared draw routine for primitive renderers. RenderShape reads the mesh tracker's
 * current data surrogate and sets the material constants. It binds positions to slot 0 and normals
 * to slot 2. It then draws solid faces as an indexed triangle list and wireframe edges as an
 * indexed line list, as the PresentationType flags select. Subclasses pick the colour bindings for
 * each pass and may override PrepareForMeshRendering to change face shaders. Shared adapters and
 * the gray binding are fetched once in the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.Primitives;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Core.RenderingCommon;

namespace TelteRel.Core.Presenters.Primitives;

public abstract class BasePrimitiveRenderer<TPrimitive, TDataSurrogate> : BaseDataRenderer<TPrimitive>
    where TPrimitive : Primitive
    where TDataSurrogate : MeshDataSurrogate
{
    #region Private Fields

    /// <summary>
    /// Its DataSurrogate is read again at every draw and may be null.
    /// </summary>
    private readonly MeshTracker<TPrimitive, TDataSurrogate> meshTracker;

    private readonly PixelConstantBuffer<MaterialParams> materialConstBuffer;

    private readonly TriangleDataShaderAdapter triangleDataShaderAdapter;
    private readonly LineShaderAdapter lineAdapter;

    /// <summary>
    /// The gray binding subclasses pass as the edge colour for wireframe drawn over solid faces.
    /// </summary>
    protected readonly VertexBufferBinding GrayColorVbb;

    #endregion

    #region Constructors

    protected BasePrimitiveRenderer(TPrimitive renderData, int dataIndex,
        PresenterCreationArg presenterCreationArg, MeshTracker<TPrimitive, TDataSurrogate> meshTracker) :
        base(renderData, dataIndex, presenterCreationArg)
    {
        this.meshTracker = meshTracker;

        materialConstBuffer = ShaderAdaptersManager.CommonShaderAdapter.MaterialConstBuffer;

        triangleDataShaderAdapter = ShaderAdaptersManager.TriangleDataShaderAdapter;
        lineAdapter = ShaderAdaptersManager.LineAdapter;

        GrayColorVbb = ShaderAdaptersManager.CommonShaderAdapter.GrayColorVbb;
    }
    #endregion

    protected void RenderShape(DrawCallInfo drawCallInfo, VertexBufferBinding colorVbb, VertexBufferBinding wireframeColorVbb, float opacity)
    {
        var dataSurrogate = meshTracker.DataSurrogate;

        // Without mesh data the method returns before setting any pipeline state.
        if (dataSurrogate == null) return;

        MaterialParams materialParams = new MaterialParams(RenderData.Material, opacity);


        materialConstBuffer.Set(ref materialParams);

        InputAssembler.SetVertexBuffers(0, dataSurrogate.PositionsVbb);
        InputAssembler.SetVertexBuffers(2, dataSurrogate.NormalsVbb);

        // The two flags are independent, so Solid|Wireframe draws faces first and then edges over
        // them, and neither flag draws nothing.
        var renderFaces = RenderData.PresentationType.HasFlag(PrimitivePresentationType.Solid);
        var renderEdges = RenderData.PresentationType.HasFlag(PrimitivePresentationType.Wireframe);

        VertexBufferBinding nextColorVbb;

        if (renderFaces)
        {
            InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;

            InputAssembler.SetVertexBuffers(1, colorVbb);

            InputAssembler.SetIndexBuffer(dataSurrogate.IndexBuffer, Format.R32_UInt, 0);

            PrepareForMeshRendering();

            Context.DrawIndexed(dataSurrogate.IndicesCount, 0, 0);

            // Example: with Solid|Wireframe, faces use colorVbb and edges use wireframeColorVbb,
            // while Wireframe alone gives edges colorVbb.
            nextColorVbb = wireframeColorVbb;
        }
        else
        {
            nextColorVbb = colorVbb;
        }

        if (renderEdges)
        {
            // Edges switch to line layout and shaders; positions stay bound at slot 0 from above.
            InputAssembler.InputLayout = lineAdapter.Pos3Color4Layout;

            lineAdapter.SetShaders(drawCallInfo.OnTargetObjectScaling);

            InputAssembler.PrimitiveTopology = PrimitiveTopology.LineList;

            InputAssembler.SetVertexBuffers(1, nextColorVbb);

            // Edges use the alternate index buffer, whose 32-bit indices are read in pairs under
            // LineList.
            InputAssembler.SetIndexBuffer(dataSurrogate.AlternateIndexBuffer, Format.R32_UInt, 0);

            Context.DrawIndexed(dataSurrogate.AlternateIndicesCount, 0, 0);
        }
    }

    /// <summary>
    /// Runs after the face buffers are bound and before DrawIndexed; the default sets lit triangle
    /// shaders.
    /// </summary>
    protected virtual void PrepareForMeshRendering()
    {
        triangleDataShaderAdapter.SetLayoutAndShadersLightOn();
    }
}
