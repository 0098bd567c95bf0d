/*
 * Gathers the chart's Direct2D and Direct3D 11 drawing calls behind one object: rectangles and
 * label text go through Direct2D, while line and triangle geometry is bound to the Direct3D input
 * assembler and handed to shader adapters taken from the chart core. Each colored geometry call
 * turns its color into a vertex buffer binding through one shared cache, and each rectangle call
 * recolors one shared brush just before drawing. View and custom transforms are kept in fields and
 * uploaded into constant buffers, where they stay in effect for later draws.
 */
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using LabelPlacements;
using LabelStyles;
using SharpDX.Direct2D1;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using StyleDefinitions;
using TextRendering;
using System;
using System.Runtime.CompilerServices;

namespace Rendering;

internal class PrimitiveRenderer : IDisposable
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal PrimitiveRenderer(ChartCore chartCore)
    {
        // Device, context and adapters are borrowed from the chart core; only the text renderer,
        // color cache and brush created below are owned here and released by Dispose.
        _inputAssemblerContext = chartCore.RenderCore.Context.InputAssembler;
        SharpDX.Direct3D11.Device device = chartCore.RenderCore.Device;
        _deviceContext = chartCore.RenderCore.Context;
        _lineShaderAdapter = chartCore.ShaderAdaptersManager.LineAdapter;
        _commonShaderAdapter = chartCore.ShaderAdaptersManager.CommonShaderAdapter;
        _triangleDataShaderAdapter = chartCore.ShaderAdaptersManager.TriangleDataShaderAdapter;
        _direct2DCore = chartCore.RenderCore.Direct2DCore;
        _textRenderer = new TextRenderer(_direct2DCore);
        _singleColorVbbCache = new SingleColorVbbCache(device);
        // The brush starts with a default color; each rectangle method sets its color just before
        // drawing with it.
        _rectangleSolidColorBrush = new SolidColorBrush(_direct2DCore.DeviceContext, default);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        _textRenderer.Dispose();
        _singleColorVbbCache.Dispose();
        _rectangleSolidColorBrush.Dispose();
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void FillRect(PointAndSizeF rect, Color4 color)
    {
        _rectangleSolidColorBrush.Color = color.ToColor4();
        // Direct2D takes left, top, right, bottom, so right and bottom are derived from width and
        // height; e.g. left 10 and width 50 give right 60.
        _direct2DCore.DeviceContext.FillRectangle(new SharpDX.Mathematics.Interop.RawRectangleF(rect.Left, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height), _rectangleSolidColorBrush);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void FillMargins(Margins4F rect, Color4 color)
    {
        _rectangleSolidColorBrush.Color = color.ToColor4();
        // Margins4F already holds edge coordinates, so they pass straight through with no width or
        // height added.
        _direct2DCore.DeviceContext.FillRectangle(new SharpDX.Mathematics.Interop.RawRectangleF(rect.Left, rect.Top, rect.Right, rect.Bottom), _rectangleSolidColorBrush);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void DrawRect(PointAndSizeF rect, Color4 color, float width)
    {
        _rectangleSolidColorBrush.Color = color.ToColor4();
        // width is the stroke width; the rectangle edges are derived the same way as in FillRect.
        _direct2DCore.DeviceContext.DrawRectangle(new SharpDX.Mathematics.Interop.RawRectangleF(rect.Left, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height), _rectangleSolidColorBrush, width);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void RenderDataAreaBoundLines(in VertexBufferBinding positionVertexBufferBinding, SharpDX.Direct3D11.Buffer indices, int verticesCount, Color4 color, bool isQuadPrimitive)
    {
        // This draw uses the triangle adapter's direct-color layout and shaders, which must be in
        // place before the two vertex slots below are bound to match it.
        _triangleDataShaderAdapter.SetLayout2DAndShadersDirectColor();

        // Slot 0 carries positions and slot 1 the color binding the cache returns for this call's
        // color.
        _inputAssemblerContext.SetVertexBuffers(slot: 0, positionVertexBufferBinding);
        _inputAssemblerContext.SetVertexBuffers(slot: 1, _singleColorVbbCache.UpdateColor(color));
        // With quad primitives the vertices form a strip, so four vertices make two triangles;
        // otherwise each three vertices make one separate triangle.
        _inputAssemblerContext.PrimitiveTopology = isQuadPrimitive ? PrimitiveTopology.TriangleStrip : PrimitiveTopology.TriangleList;

        // Without an index buffer verticesCount is the number of vertices drawn; with one it is
        // the number of indices read as 32-bit unsigned integers starting at index zero.
        if (indices is null)
            _deviceContext.Draw(verticesCount, startVertexLocation: 0);
        else
        {
            _inputAssemblerContext.SetIndexBuffer(indices, SharpDX.DXGI.Format.R32_UInt, offset: 0);
            _deviceContext.DrawIndexed(verticesCount, startIndexLocation: 0, baseVertexLocation: 0);
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void DrawLabel(ref TextLabel textData, float totalScaling)
    {
        // Passed by ref, so the text renderer works on the caller's label itself rather than on a
        // copy.
        _textRenderer.DrawItem(ref textData, totalScaling);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void DrawLabels(TextQuad[] texts, int textsCount, TextStyle textStyle, float scaleMultiplier)
    {
        _textRenderer.DrawLabels(texts, textsCount, textStyle, scaleMultiplier);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void DrawLines(in VertexBufferBinding positionVertexBufferBinding, SharpDX.Direct3D11.Buffer indices, int verticesCount, Color4 color,
        float halfLineWidthDev, bool isQuadPrimitive)
    {
        // halfLineWidthDev is half the line width, handed to the line adapter together with the
        // position binding and the cache's color binding.
        _lineShaderAdapter.DrawLine2D(in positionVertexBufferBinding, _singleColorVbbCache.UpdateColor(color), halfLineWidthDev, verticesCount, isQuadPrimitive);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void DrawTexturedTriangles(in VertexBufferBinding vertexAndNormalBuffersBinding, SharpDX.Direct3D11.Buffer indices,
        ShaderResourceView ltrbContainerJointCoordinatesChecker, int ltrbContainerJointCoordinatesCheckerTexWidth,
        int bitsShift, Color4 color, float halfLineWidthDev, bool isQuadPrimitive)
    {
        // Draws instanced lines, giving the adapter the ltrbContainerJointCoordinatesChecker view
        // with its width and bitsShift alongside the color binding.
        _lineShaderAdapter.DrawInstancedLine2D(in vertexAndNormalBuffersBinding, _singleColorVbbCache.UpdateColor(color), ltrbContainerJointCoordinatesChecker,
            halfLineWidthDev, ltrbContainerJointCoordinatesCheckerTexWidth, bitsShift, isQuadPrimitive);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SetViewTransform(in Matrix4F viewTransform)
    {
        // The whole ViewParams struct is uploaded, so any other members in it keep whatever values
        // this instance last held.
        _viewParamsData.ViewTransform = viewTransform;
        _commonShaderAdapter.ViewParamsConstBuffer.Set(ref _viewParamsData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SetCustomTransform(in Matrix4F transform)
    {
        // As with the view transform, the full struct is uploaded with only its CustomTransform
        // member changed here.
        _customTransformParams.CustomTransform = transform;
        _commonShaderAdapter.CustomTransformConstBuffer.Set(ref _customTransformParams);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector2F MeasureText(string text, FontDescription fontDesc)
    {
        return _textRenderer.MeasureText(text, fontDesc);
    }

    private readonly InputAssemblerStage _inputAssemblerContext;
    private readonly SharpDX.Direct3D11.DeviceContext _deviceContext;
    private readonly LineShaderAdapter _lineShaderAdapter;
    private readonly CommonShaderAdapter _commonShaderAdapter;
    private readonly TriangleDataShaderAdapter _triangleDataShaderAdapter;
    private readonly Direct2DCore _direct2DCore;
    private readonly SolidColorBrush _rectangleSolidColorBrush;
    private readonly TextRenderer _textRenderer;
    private readonly SingleColorVbbCache _singleColorVbbCache;
    /// <summary>
    /// Reused across calls and passed by ref to the constant buffer setters; only their transform
    /// members are written in this class.
    /// </summary>
    private ViewParams _viewParamsData;
    private CustomTransformParams _customTransformParams;
}
