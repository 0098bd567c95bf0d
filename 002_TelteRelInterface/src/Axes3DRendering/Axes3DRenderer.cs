/*
 * Draws the three axes of a 3D chart box: for each axis an edge line, tick labels and a title,
 * then grid lines on the box faces that pass through one chosen corner. RenderAxes works in a
 * unit-cube space whose corners BoundsTransform maps onto the rendering bounds. It first picks a
 * corner with FindHeadPoint and stops before drawing anything when no corner has positive view
 * depth. Tick positions, line vertex buffers and label textures come from AxisTickSet, which holds
 * one AxisTickGenerator per axis and rebuilds vertices and labels only when the tick cache or the
 * label style reports a change. Each draw on the shared renderContext comes after the
 * SetCustomTransform call that places it.
 */
using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SharpDX.Direct3D11;
using TelteRel.Core;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Basic;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes3D;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Utilities;
using AxesRenderingCore;
using AxisTickCaching;
using AxisTickLabels;
using AxisTitleLabels;
using ChartLayout;
using Rendering.Series;

namespace Axes3DRendering
{
    internal partial class Axes3DRenderer : AxesRendererBase
    {
        /// <summary>
        /// Rotations used by DrawGridPlane, indexed [plane axis i, line axis j]. They turn the 2D
        /// grid vertices into the face perpendicular to axis i: each vertex's x position moves onto
        /// the remaining axis, and the 0..1 span of each line moves onto axis j. They are applied
        /// before the translation and the bounds transform, so they act in unit-cube space.
        /// </summary>
        private static readonly Matrix4F[,] GridPlaneRotations = {
            {
                Matrix4F.Identity,
                Matrix4F.RotationAxis(Vector3F.UnitY, -(float)Math.PI / 2),
                Matrix4F.RotationAxis(Vector3F.UnitZ, (float)Math.PI / 2) * Matrix4F.RotationAxis(Vector3F.UnitY, (float)Math.PI / 2)
            },
            {
                Matrix4F.RotationAxis(Vector3F.UnitZ, -(float)Math.PI / 2) * Matrix4F.RotationAxis(Vector3F.UnitX, -(float)Math.PI / 2),
                Matrix4F.Identity,
                Matrix4F.RotationAxis(Vector3F.UnitX, (float)Math.PI / 2)
            },
            {
                Matrix4F.RotationAxis(Vector3F.UnitZ, -(float)Math.PI / 2) * Matrix4F.RotationAxis(Vector3F.UnitX, Math.PI),
                Matrix4F.Identity,
                Matrix4F.Identity
            },
        };
        /// <summary>
        /// Row i turns the unit X segment and the tick marks laid along X onto axis i, so one set
        /// of vertices serves all three axes.
        /// </summary>
        private static readonly Matrix4F[] AxisRotations =
        {
            Matrix4F.Identity,
            Matrix4F.RotationAxis(Vector3F.UnitZ, Math.PI / 2),
            Matrix4F.RotationAxis(Vector3F.UnitY, -Math.PI / 2)
        };

        /// <summary>
        /// Filled from the current settings at the start of each RenderAxes call in X, Y, Z order,
        /// the same index order used by tick generation, anchors and rotations.
        /// </summary>
        private readonly ScallableAxis3D[] axes;

        /// <summary>
        /// Owns the per-axis tick generators with their GPU buffers and textures, and is disposed
        /// together with the renderer.
        /// </summary>
        private readonly AxisTickSet tickSet;

        /// <summary>
        /// Separate caches for the major grid, minor grid and axis line colors. Each gets its color
        /// again through UpdateColor at every draw, and the result is passed as the line color.
        /// </summary>
        private readonly SingleColorVbbCache majorGridColorCache;
        private readonly SingleColorVbbCache minorGridColorCache;
        private readonly SingleColorVbbCache axisLineColorCache;

        /// <summary>
        /// The axes array is created empty here and populated only in RenderAxes; the tick set and
        /// the three color caches are bound to the chart's render device.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Axes3DRenderer(ChartCore core, AxesSettings axesSettings, MarkerSeriesRenderer renderContext) : base(core, axesSettings, renderContext)
        {
            tickSet = new AxisTickSet(core);

            axes = new ScallableAxis3D[3];

            majorGridColorCache = new SingleColorVbbCache(chart.RenderCore.Device);
            minorGridColorCache = new SingleColorVbbCache(chart.RenderCore.Device);
            axisLineColorCache = new SingleColorVbbCache(chart.RenderCore.Device);
        }

        /// <summary>
        /// Releases the tick set's vertex buffers and textures and the three color caches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            tickSet.Dispose();

            majorGridColorCache.Dispose();
            minorGridColorCache.Dispose();
            axisLineColorCache.Dispose();
        }

        /// <summary>
        /// Draws in a fixed order: head corner selection, tick calculation, anchors, then the line,
        /// tick labels and title of each visible axis, and finally six grid passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override unsafe void RenderAxes(LayoutState drawingDxState, ref Bounds renderingBounds, Camera3D camera, DrawCallInfo drawCallInfo)
        {
            var axes3D = axesSettings.Axes3D;

            axes[0] = axes3D.X;
            axes[1] = axes3D.Y;
            axes[2] = axes3D.Z;

            var scales = drawCallInfo.DataScales;

            // ctx maps unit-cube coordinates onto the rendering bounds; Transform is its matrix
            // form for GPU transforms, and TransformPoint is the same mapping done on the CPU.
            var ctx = new BoundsTransform(ref renderingBounds);

            var headPoint = FindHeadPoint(ref ctx, drawCallInfo);
            if(!headPoint.HasValue)
                return;
            var headVector = headPoint.Value;

            // The returned array is the tick set's own storage and is overwritten on the next
            // call.
            var axesDrawCommands = tickSet.CalculateTicks(axes, ref renderingBounds, scales);

            var headPosition = ctx.TransformPoint(ref headVector);

            // Stack storage for one anchor per axis, filled by CalculateAnchorPoints before the
            // loop reads it.
            var textVectors = stackalloc AxisAnchorPoints[3];
            CalculateAnchorPoints(headVector, camera, ref ctx, textVectors);

            for(int i = 0; i < 3; i++)
            {
                var commands = axesDrawCommands[i];
                if(!commands.IsVisible)
                    continue;

                var axis = axes[i];
                var textVector = textVectors[i];

                // Row-vector order: rotate the unit X line onto axis i, move it to the chosen edge
                // start in unit-cube space (where coordinate i is 0), then scale and move it into
                // the rendering bounds. The line therefore spans the whole edge from 0 to 1.
                var viewMatrix = AxisRotations[i] * Matrix4F.Translation(textVector.AxisOrigin) * ctx.Transform;

                renderContext.SetCustomTransform(ref viewMatrix, false);

                // The thickness from the settings is multiplied by the target's object scaling;
                // labels, titles and grid widths below use the same factor.
                renderContext.DrawUnitXLine(axisLineColorCache.UpdateColor(axis.AxisColor), axis.AxisThickness * drawingDxState.GetTargetObjectScaling());

                // Computed once per axis and shared by the tick labels and the title, so both are
                // placed in the same direction.
                var axisTextDirection = GetTextDirection(textVector.AxisOrigin, i, headPosition, ref textVector, drawCallInfo, ref ctx);

                if(axis.TickLabelsVisible)
                {
                    // Labels are placed through the tick mark buffer under the axis transform set
                    // above.
                    renderContext.DrawLabelsAligned(ref commands.TickMarkBinding, commands.LabelTextures, axisTextDirection, drawingDxState.GetTargetObjectScaling(), axis.AxisLabelsPixelOffset);
                }

                // The title transform is a plain translation to the edge midpoint, which is
                // already in rendering coordinates, so it replaces the axis transform instead of
                // building on it. The title is drawn even when tick labels are hidden.
                var titleViewMatrix = Matrix4F.Translation(textVector.TitleOffset);
                renderContext.SetCustomTransform(ref titleViewMatrix, false);

                renderContext.DrawOptionalLabel(ref commands.TitleTexture, axisTextDirection, drawingDxState.GetTargetObjectScaling(), axis.TitlePixelOffset);
            }

            // Each call draws the grid lines of one face through the head corner: (i, j) selects
            // the face perpendicular to axis i with lines running along axis j. The six pairs give
            // both line directions on all three faces.
            DrawGridPlane(0, 1, axesSettings.Axes3D.CartesianSettings, ref headVector, drawingDxState, axesDrawCommands, ref ctx.Transform);
            DrawGridPlane(0, 2, axesSettings.Axes3D.CartesianSettings, ref headVector, drawingDxState, axesDrawCommands, ref ctx.Transform);
            DrawGridPlane(1, 0, axesSettings.Axes3D.CartesianSettings, ref headVector, drawingDxState, axesDrawCommands, ref ctx.Transform);
            DrawGridPlane(1, 2, axesSettings.Axes3D.CartesianSettings, ref headVector, drawingDxState, axesDrawCommands, ref ctx.Transform);
            DrawGridPlane(2, 0, axesSettings.Axes3D.CartesianSettings, ref headVector, drawingDxState, axesDrawCommands, ref ctx.Transform);
            DrawGridPlane(2, 1, axesSettings.Axes3D.CartesianSettings, ref headVector, drawingDxState, axesDrawCommands, ref ctx.Transform);
        }

        /// <summary>
        /// Returns a screen direction whose components are each -1, 0 or 1. a is the axis edge,
        /// from o (coordinate i set to 0) to p (coordinate i set to 1), moved into view space. b
        /// runs from o to the average of the head position, the title midpoint and the bounds
        /// center. The sign of the 2D cross product of a and b picks the side. Example: a = (1, 0)
        /// and b = (0, 1) give cross 1 and return (0, 1); b = (0, -1) returns (0, -1). A zero cross
        /// product returns the zero vector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Vector2F GetTextDirection(Vector3F u, int i, Vector3F v, ref AxisAnchorPoints anchor, DrawCallInfo drawCallInfo, ref BoundsTransform transform)
        {
            var o = u;
            var p = u;

            o[i] = 0;
            p[i] = 1;

            o = transform.TransformPoint(ref o);
            p = transform.TransformPoint(ref p);

            var a = p * drawCallInfo.ViewMatrix - o * drawCallInfo.ViewMatrix;
            var b = (v + anchor.TitleOffset + transform.Center) / 3 * drawCallInfo.ViewMatrix - o * drawCallInfo.ViewMatrix;
            // Depth is dropped so only the on-screen components feed the cross product.
            a.Z = 0;
            b.Z = 0;

            return Math.Sign(a.X * b.Y - b.X * a.Y) * new Vector2F(Math.Sign(a.Y), Math.Sign(a.X));
        }

        /// <summary>
        /// Returns at once when axis j has no draw data because its range is empty. Otherwise it
        /// places the face at the head corner's coordinate along axis i and draws the grid lines of
        /// the third axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawGridPlane(int i, int j, CartesianAxes3DSettings cartesianSettings, ref Vector3F point, LayoutState drawingDxState, AxisDrawData[] axesCommands, ref Matrix4F translation)
        {
            if(!axesCommands[j].IsVisible)
                return;

            // Only component i is set; for example, i = 2 with head (1, 0, 1) gives p = (0, 0, 1),
            // which moves the rotated face to z = 1 in unit-cube space.
            var p = new Vector3F() { [i] = point[i] };

            var shift = GridPlaneRotations[i, j] * Matrix4F.Translation(p) * translation;
            // i and j are distinct values in 0..2, so 3 - i - j is the remaining axis; for
            // example, (0, 1) uses the ticks of axis 2.
            var commands = axesCommands[3 - i - j];

            renderContext.SetCustomTransform(ref shift, false);
            if(cartesianSettings.IsMajorGridLinesVisible)
            {
                var width = cartesianSettings.MajorGridLinesThickness * drawingDxState.GetTargetObjectScaling();

                renderContext.DrawLineSeries(in commands.MajorGridBinding, in majorGridColorCache.UpdateColor(cartesianSettings.MajorGridLinesColor), width, commands.MajorGridVertexCount, false);
            }

            if(cartesianSettings.IsMinorGridLinesVisible)
            {
                // The minor grid has no thickness setting, so its width is the object scaling
                // alone.
                var width = drawingDxState.GetTargetObjectScaling();

                renderContext.DrawLineSeries(in commands.MinorGridBinding, in minorGridColorCache.UpdateColor(cartesianSettings.MinorGridLinesColor), width, commands.MinorGridVertexCount, false);
            }
        }

        /// <summary>
        /// Maps unit-cube coordinates onto the rendering bounds component by component as origin +
        /// p * size. Example: bounds Min (-1, 0, 2) and size (4, 2, 2) map p = (0.5, 1, 0) to (1,
        /// 2, 2).
        /// </summary>
        private struct BoundsTransform
        {
            private Vector3F origin;
            private Vector3F size;
            public Vector3F Center;
            public Matrix4F Transform;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BoundsTransform(ref Bounds bounds)
            {
                origin = bounds.Min;
                size = bounds.GetSize();
                Center = bounds.GetCenter();

                // The matrix does the same mapping for row vectors: scale by size, then translate
                // by Min.
                var axisMatrix = Matrix4F.Scaling(size);
                Transform = axisMatrix * Matrix4F.Translation(bounds.Min);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Vector3F TransformPoint(ref Vector3F p)
            {
                return origin + p * size;
            }
        }

        /// <summary>
        /// Tests all eight unit-cube corners and keeps only those whose view-space Z is positive,
        /// returning the one with the largest Z; on a tie the earlier corner stays. It returns null
        /// when no corner has positive Z, and RenderAxes then draws nothing. The tuple field named
        /// headYPos holds the view Z.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Vector3F? FindHeadPoint(ref BoundsTransform ctx, DrawCallInfo drawCallInfo)
        {
            (Vector3F headVector, double headYPos)? headPoint = null;
            for(int c = 0; c < 8; c++)
            {
                // Bits 0, 1 and 2 of c become X, Y and Z; for example, c = 5 gives the corner (1,
                // 0, 1).
                var headVector = new Vector3F(MathExt.GetBit(c, 0), MathExt.GetBit(c, 1), MathExt.GetBit(c, 2));

                var headPosition = ctx.TransformPoint(ref headVector) * drawCallInfo.ViewMatrix;

                if(headPosition.Z > 0)
                {
                    if(!headPoint.HasValue || headPoint.Value.headYPos < headPosition.Z)
                        headPoint = (headVector, headPosition.Z);
                }
            }

            return headPoint?.headVector;
        }

        /// <summary>
        /// For each axis i, considers two box edges parallel to i next to the head corner's own
        /// edge: first flips the head's coordinate j, and second flips coordinate k. Each edge
        /// midpoint (coordinate i = 0.5) is mapped to rendering space, and the one with the smaller
        /// projection on the camera's LookUp vector wins, with ties going to first. Example: i = 0
        /// and head (1, 0, 1) give first (0, 1, 1) and second (0, 0, 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void CalculateAnchorPoints(Vector3F headVector, Camera3D camera, ref BoundsTransform ctx, AxisAnchorPoints* anchors)
        {
            var lookUp = camera.GetViewInfo().LookUp;
            for(int i = 0; i < 3; i++)
            {
                int j = (i + 1) % 3;
                int k = (i + 2) % 3;

                var first = new Vector3F { [j] = 1 - headVector[j], [k] = headVector[k] };
                var second = new Vector3F { [j] = headVector[j], [k] = 1 - headVector[k] };

                var firstMiddle = first;
                firstMiddle[i] = 0.5f;
                var secondMiddle = second;
                secondMiddle[i] = 0.5f;

                var firstPoint = ctx.TransformPoint(ref firstMiddle);
                var secondPoint = ctx.TransformPoint(ref secondMiddle);

                bool isFirstLower = firstPoint.Dot(lookUp) <= secondPoint.Dot(lookUp);
                anchors[i].AxisOrigin = isFirstLower ? first : second;
                anchors[i].TitleOffset = isFirstLower ? firstPoint : secondPoint;
            }
        }

        /// <summary>
        /// Per-axis result of CalculateAnchorPoints: AxisOrigin is the chosen edge start in
        /// unit-cube coordinates, and TitleOffset is that edge's midpoint already in rendering
        /// coordinates.
        /// </summary>
        private struct AxisAnchorPoints
        {
            public Vector3F TitleOffset;
            public Vector3F AxisOrigin;
        }

        /// <summary>
        /// Everything RenderAxes and DrawGridPlane need for one axis. When the axis range is empty,
        /// Calculate writes default, so IsVisible is false and every binding and count is empty.
        /// </summary>
        private struct AxisDrawData
        {
            public VertexBufferBinding MajorGridBinding;
            public int MajorGridVertexCount;

            public VertexBufferBinding MinorGridBinding;
            public int MinorGridVertexCount;

            public VertexBufferBinding TickMarkBinding;
            public TextureForDrawing[] LabelTextures;

            public TextureForDrawing? TitleTexture;

            public bool IsVisible;
        }

        /// <summary>
        /// Holds one tick generator and one draw data slot for each axis index.
        /// </summary>
        private unsafe class AxisTickSet : IDisposable
        {
            private readonly AxisTickGenerator[] generators;

            /// <summary>
            /// Reused across frames: CalculateTicks writes into it and returns this same array.
            /// </summary>
            private readonly AxisDrawData[] drawData;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AxisTickSet(ChartCore core)
            {
                generators = new AxisTickGenerator[3];
                drawData = new AxisDrawData[3];

                for(int i = 0; i < 3; i++)
                {
                    generators[i] = new AxisTickGenerator(core);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                for(int i = 0; i < 3; i++)
                    generators[i].ReleaseBuffers();
            }

            /// <summary>
            /// Axis i takes its range from component i of the bounds and its scale from scales[i].
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public AxisDrawData[] CalculateTicks(ScallableAxis3D[] axes, ref Bounds renderingBounds, Scales scales)
            {
                for(int i = 0; i < 3; i++)
                    generators[i].Calculate(axes[i], renderingBounds.Min[i], renderingBounds.Max[i], scales[i], out drawData[i]);

                return drawData;
            }
        }

        /// <summary>
        /// Builds and caches for one axis the major and minor grid vertices, the tick mark
        /// positions and the tick label and title textures. When the tick cache reports no change
        /// and the label style is unchanged, it returns the bindings from the previous call without
        /// rebuilding.
        /// </summary>
        private class AxisTickGenerator
        {
            /// <summary>
            /// Bundles the inputs of one Calculate call so the helpers can take them by ref.
            /// </summary>
            [StructLayout(LayoutKind.Auto)]
            private struct AxisCalculationState
            {
                public AxisTickGenerator Owner;
                public float MinValue;
                public float MaxValue;

                public ScallableAxis3D Axis;
            }
            /// <summary>
            /// A pointer into a stack buffer plus the write position; each Add*TickLine call writes
            /// two vertices and advances Count by 2.
            /// </summary>
            [StructLayout(LayoutKind.Auto)]
            private unsafe struct MinorTickVertexWriter
            {
                public Vector2F* Vertices;
                public int Count;
            }
            [StructLayout(LayoutKind.Auto)]
            private unsafe struct MajorTickVertexWriter
            {
                public Vector2F* Vertices;
                public int Count;
            }

            /// <summary>
            /// Minor tick counts for the three segment kinds, shared by all generators.
            /// </summary>
            private static readonly TickCalculationOptions TickOptions = new TickCalculationOptions()
            {
                CountMinorTicksOnSegment10 = 10,
                CountMinorTicksOnSegment5 = 5,
                CountMinorTicksOnSegment2 = 2,
            };

            private readonly AxisTickCache tickCache;

            private readonly TickLabelTextures labelTextures;
            private readonly AxisTitleLabel titleLabel;

            private readonly VertexBufferBindingCache<Vector2F> majorTickVertices;
            private readonly VertexBufferBindingCache<Vector2F> minorTickVertices;
            private readonly VertexBufferBindingCache<Vector3F> tickMarkVertices;

            /// <summary>
            /// The last uploaded bindings and counts, kept so a frame with unchanged ticks can hand
            /// them out again without uploading.
            /// </summary>
            private VertexBufferBinding majorGridBinding;
            private int majorGridVertexCount;

            private VertexBufferBinding minorGridBinding;
            private int minorGridVertexCount;

            private VertexBufferBinding tickMarkBinding;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AxisTickGenerator(ChartCore core)
            {
                tickCache = new AxisTickCache();

                var device = core.RenderCore.Device;
                majorTickVertices = new VertexBufferBindingCache<Vector2F>(device);
                minorTickVertices = new VertexBufferBindingCache<Vector2F>(device);
                tickMarkVertices = new VertexBufferBindingCache<Vector3F>(device);

                labelTextures = new TickLabelTextures(core);
                titleLabel = new AxisTitleLabel(core);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ReleaseBuffers()
            {
                majorTickVertices.Dispose();
                minorTickVertices.Dispose();
                tickMarkVertices.Dispose();

                labelTextures.Dispose();
                titleLabel.Dispose();
            }

            /// <summary>
            /// Order matters: the title is refreshed on every call, and then the tick cache and the
            /// label style are both updated before either rebuild check.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Calculate(ScallableAxis3D axis, float min, float max, DataScale dataScale, out AxisDrawData commands)
            {
                var ctx = new AxisCalculationState
                {
                    Owner = this,
                    MinValue = min,
                    MaxValue = max,
                    Axis = axis,
                };

                // A range this close to zero, including min equal to max, gets no ticks; the
                // default draw data marks the axis invisible and leaves the caches and the title
                // untouched.
                if(Math.Abs(ctx.MaxValue - ctx.MinValue) <= 1.401e-42f)
                {
                    commands = default;
                    return;
                }

                titleLabel.UpdateTitle(ctx.Axis);

                // A true result means the ticks match the cached ones, so the previous vertex
                // buffers are still valid.
                var ticksCached = tickCache.UpdateTicks(CreateCalculationDescription(ref ctx), dataScale);
                var labelStyleChanged = labelTextures.UpdateLabelStyle(ctx.Axis);
                if(!ticksCached)
                {
                    BuildMajorTickVertices(ref ctx);
                    BuildMinorTickVertices(ref ctx);
                }

                // A non-short-circuit OR over two flags already computed: labels are rebuilt when
                // the tick values changed or when the style changed.
                if(!ticksCached | labelStyleChanged)
                {
                    BuildTickLabels(ref ctx);
                }

                // On a cached frame these fields still hold the bindings from the last rebuild.
                commands.MajorGridBinding = majorGridBinding;
                commands.MajorGridVertexCount = majorGridVertexCount;

                commands.MinorGridBinding = minorGridBinding;
                commands.MinorGridVertexCount = minorGridVertexCount;

                commands.TickMarkBinding = tickMarkBinding;
                commands.TitleTexture = titleLabel.CachedTextureRef();
                commands.LabelTextures = labelTextures.TicksTextures;
                commands.IsVisible = true;
            }

            /// <summary>
            /// Writes two vertices per major tick plus border lines at 0 and 1 (four vertices); for
            /// example, 5 ticks give 5 * 2 + 4 = 14. Each pair is a segment from (x, 0) to (x, 1)
            /// in the grid's 2D space. Tick marks are (position, 0, 0) points along unit X, in the
            /// same order as the label textures.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private unsafe void BuildMajorTickVertices(ref AxisCalculationState ctx)
            {
                var majorTicks = tickCache.Result.MajorTicks;

                var writer = new MajorTickVertexWriter();

                var length = majorTicks.Count * 2 + 4;
                var vertices = stackalloc Vector2F[length];
                writer.Vertices = vertices;
                var tickMarks = stackalloc Vector3F[length];

                writer.Count = 0;

                AddMajorTickLine(0, ref writer);
                for(int i = 0; i < majorTicks.Count; i++)
                {
                    var position = (float)majorTicks[i].RelativePosition;

                    tickMarks[i] = new Vector3F(position, 0, 0);

                    AddMajorTickLine(position, ref writer);
                }

                AddMajorTickLine(1, ref writer);

                // length equals writer.Count after the loop: 2 border vertices, then 2 per tick,
                // then 2 more border vertices.
                majorGridBinding = majorTickVertices.UpdateVertices(writer.Vertices, length);

                majorGridVertexCount = length;

                tickMarkBinding = tickMarkVertices.UpdateVertices(tickMarks, length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static unsafe void AddMajorTickLine(float xRelative, ref MajorTickVertexWriter ctx)
            {
                ctx.Vertices[ctx.Count++] = new Vector2F(xRelative, 0);
                ctx.Vertices[ctx.Count++] = new Vector2F(xRelative, 1);
            }

            /// <summary>
            /// Uses the same layout as the major lines: border segments at 0 and 1 plus one segment
            /// for each minor tick.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private unsafe void BuildMinorTickVertices(ref AxisCalculationState ctx)
            {
                var minorTicks = tickCache.Result.MinorTicks;

                var writer = new MinorTickVertexWriter();

                var length = minorTicks.Count * 2 + 4;
                var vertices = stackalloc Vector2F[minorTicks.Count * 2 + 4];
                writer.Vertices = vertices;

                writer.Count = 0;

                AddMinorTickLine(0, ref writer);
                for(int i = 0; i < minorTicks.Count; i++)
                {
                    AddMinorTickLine((float)minorTicks[i].RelativePosition, ref writer);
                }
                AddMinorTickLine(1, ref writer);

                minorGridBinding = minorTickVertices.UpdateVertices(writer.Vertices, length);

                minorGridVertexCount = length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static unsafe void AddMinorTickLine(float xRelative, ref MinorTickVertexWriter ctx)
            {
                ctx.Vertices[ctx.Count++] = new Vector2F(xRelative, 0);
                ctx.Vertices[ctx.Count++] = new Vector2F(xRelative, 1);
            }

            /// <summary>
            /// Copies the major tick values into a stack buffer, so the label textures come from
            /// the same ticks, in the same order, as the tick marks.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private unsafe void BuildTickLabels(ref AxisCalculationState ctx)
            {
                var majorTicks = tickCache.Result.MajorTicks;

                var tickValues = stackalloc double[majorTicks.Count];
                for(int i = 0; i < majorTicks.Count; i++)
                    tickValues[i] = majorTicks[i].Value;

                labelTextures.CreateTextures(tickValues, majorTicks.Count);
            }

            /// <summary>
            /// TickCount is raised to at least 3; for example, a setting of 1 requests 3 ticks.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private AxisCalculationDescription CreateCalculationDescription(ref AxisCalculationState ctx)
            {
                return new AxisCalculationDescription(TickOptions, ctx.MinValue, ctx.MaxValue, Math.Max(ctx.Axis.TickCount, 3));
            }
        }
    }
}
