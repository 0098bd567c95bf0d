/*
 * Builds the transforms and shared geometry the drawing code uses: a pixel-to-clip matrix, a
 * data-to-clip matrix centred on the viewport, and one unit-radius arc. That arc's vertex buffer
 * is reused for every grid arc by scaling it per radius. DrawCircle draws one scaled copy and
 * leaves that world matrix as the view transform, while DrawCircles uploads one matrix per radius
 * and draws them all in one instanced call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Core;
using TelteRel.Core.BaseTypes;
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using SharpDX.Direct3D11;

namespace PolarAxisRendering
{
internal partial class PolarAxisRenderer
{
    static PolarAxisRenderer()
    {
        // Taken left to right, subtracting 0.5 and then doubling maps 0..1 onto -1..1; for
        // example, 0.75 becomes 0.5.
        ScreenToClip = Matrix4F.Translation(-0.5f, -0.5f, 0) * Matrix4F.Scaling(2, 2, 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private Matrix4F CreateScreenMatrix(ref LayoutContext context)
    {
        // Pixels are first divided by the screen size, so x = W/2 ends at 0 in clip space.
        return Matrix4F.Scaling(
            1f / screenRect.Width,
            1 / screenRect.Height,
            1) * ScreenToClip;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private Matrix4F CreateViewMatrix(ref LayoutContext context)
    {
        // Centres the viewport and scales its extent to a width of 2. For example, centre 5,
        // extent 10 and x = 10 give (10 − 5) × 0.2 = 1.
        return Matrix4F.Translation(
            -context.Center[context.Viewport.HorizontalIndex],
            -context.Center[context.Viewport.VerticalIndex],
            0) * Matrix4F.Scaling(
            2f / context.Extent.X,
            2f / context.Extent.Y,
            1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static TickCalculationOptions CreateTickOptions(LineAxis2D axis)
    {
        return new TickCalculationOptions()
        {
             CountMinorTicksOnSegment10 = axis.CountMinorTicksOnSegment10,
              CountMinorTicksOnSegment5 = axis.CountMinorTicksOnSegment5, CountMinorTicksOnSegment2 = axis.CountMinorTicksOnSegment2
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private unsafe void BuildArc(float startAngle, float endAngle, float span, ref BufferBatch batch)
    {
        // There are about 100 segments per full turn and never fewer than 10. A span of π gives 50
        // segments and 51 points, while π/10 gives 5, which is raised to 10.
        int segments = (int)Math.Round(100 * (span / (Math.PI * 2)));
        segments = segments < 10 ? 10 : segments;
        int count = segments + 1;
        Vector2F* points = stackalloc Vector2F[count];
        float step = (endAngle - startAngle) / segments;
        for (int i = 0; i < count; i++)
        {
            float angle = startAngle + step * i;
            points[i] = new Vector2F((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
        batch.Binding = vertexCache.UpdateVertices(points, count);
        batch.VertexCount = count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DrawCircle(float radius, float thickness, Color4 color, ref BufferBatch batch)
    {
        // Scaling the unit arc by the radius before the view matrix turns it into an arc of that
        // radius in data space.
        Matrix4F world = Matrix4F.Scaling(radius, radius, radius) * viewMatrix;
        DataStore.SetViewTransform(in world);
        DataStore.DrawLines(
            in batch.Binding, null, batch.VertexCount, color, thickness, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DrawCircles(float thickness, Color4 color, IEnumerable<float> radii, int count, ref BufferBatch batch)
    {
        Matrix4F[] matrices = matrixStorage.EnsureCapacity(count);
        int index = 0;
        foreach (float radius in radii)
        {
            matrices[index++] = Matrix4F.Scaling(radius, radius, radius);
        }
        DataStore.SetViewTransform(in viewMatrix);
        DataStore.DrawTexturedTriangles(
            in batch.Binding, null,
            matrixBufferCache.UpdateData(matrices, matrices.Length), batch.VertexCount, count, color, thickness, true);
    }
    
        [StructLayout(LayoutKind.Auto)]
        private struct LayoutContext
        {
          public PolarAxisRenderer Owner;
          public Vector3F Center;
          public Viewport Viewport;
          public Vector2F Extent;
        }
         [StructLayout(LayoutKind.Auto)]
        private struct BufferBatch
        {
          public VertexBufferBinding Binding;
            public PolarAxisRenderer Owner;
            public int VertexCount;
        }
}
}
