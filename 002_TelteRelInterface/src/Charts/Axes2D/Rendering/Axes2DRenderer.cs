/*
 * Draws the frame of a 2D Cartesian chart for one viewport: grid stripes, grid lines, border, axis
 * bars, tick marks, axis titles and tick labels. Render captures the layout rectangles, refreshes
 * the horizontal and vertical tick caches, rebuilds the grid and stripe geometry for any direction
 * whose cache reports new ticks, and draws the stripes. Update then draws everything else from the
 * fields Render left behind, so Render has to have run before it. Grid and tick geometry lives in
 * a 0..1 unit square mapped to clip space by one fixed view transform. Tick marks are those same
 * full-length grid lines, clipped to thin strips beside the axes.
 */
using System;
using System.Buffers;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using AxisRendering.Base;
using AxisTickCaching;
using ChartLayout;
using IndexBufferCaching;
using LabelPlacements;
using LabelStyles;
using SharpDX.Direct3D11;
using StyleDefinitions;

namespace Charts.Axes2D.Rendering
{
    /// <summary>
    /// Holds state between Render and Update: the layout rectangles, the axes and scales picked for
    /// the viewport, the latest tick results, and reusable CPU arrays. Before each draw, those
    /// arrays are uploaded through one shared vertex buffer cache and one index buffer cache.
    /// </summary>
    internal class Axes2DRenderer : AxisRendererBase, IDisposable
    {
        private static readonly Color4 BorderColor;
        /// <summary>
        /// Label anchors given as multiples of the text size. DrawHorizontalLabelRow adds text
        /// width times X to the anchor, so -1 puts the text's right edge at the anchor, -0.5
        /// centers it and 0 starts it there. Bottom labels use Y 0 and top labels Y -1, matching
        /// rows below and above the plot.
        /// </summary>
        private static readonly Vector2F LeftLabelAlignment;
        private static readonly Vector2F RightLabelAlignment;
        private static readonly Vector2F RightTitleAlignment;
        private static readonly Vector2F BottomLabelAlignment;
        private static readonly Vector2F TopLabelAlignment;
        private static readonly Matrix4F NormalizedToClipTransform;

        /// <summary>
        /// Captured in Render; Update and every draw helper read the target scaling factor from it.
        /// </summary>
        private LayoutState layoutState;

        /// <summary>
        /// Content size from the layout; its X bounds the right edge of the last horizontal tick
        /// label.
        /// </summary>
        private Vector2F renderSize;
        /// <summary>
        /// viewportRect is in layout units and is used for clipping, filled rectangles and the
        /// border. scaledViewportRect is the same rectangle with every side divided by the target
        /// scaling, and it drives tick density and text placement.
        /// </summary>
        private PointAndSizeF viewportRect;
        private PointAndSizeF scaledViewportRect;

        /// <summary>
        /// Each cache keeps the last tick result for its axis. The boolean returned by its update
        /// call decides whether that axis's grid geometry is rebuilt.
        /// </summary>
        private readonly AxisTickCache horizontalTickCache;
        private readonly AxisTickCache verticalTickCache;

        private CartesianAxes2DSettings cartesianSettings;
        private TickResult horizontalTicks;
        private TickResult verticalTicks;
        private ScallableAxis2D horizontalAxis;
        private ScallableAxis2D verticalAxis;
        private DataScale horizontalScale;
        private DataScale verticalScale;
        /// <summary>
        /// True when the viewport's vertical range runs from a larger to a smaller value. It picks
        /// which edge the leading and trailing grid stripes extend to.
        /// </summary>
        private bool isVerticalInverted;

        /// <summary>
        /// labelQuads is shared by the horizontal and vertical label passes, and each pass refills
        /// it before its draw call.
        /// </summary>
        private readonly ArrayStorage<TextQuad> labelQuads;
        /// <summary>
        /// Line-list endpoints in the unit square, two per tick. They serve both as full grid lines
        /// and, after clipping, as tick marks.
        /// </summary>
        private readonly ArrayStorage<Vector2F> horizontalMajorVertices;
        private readonly ArrayStorage<Vector2F> verticalMajorVertices;
        private readonly ArrayStorage<Vector2F> horizontalMinorVertices;
        private readonly ArrayStorage<Vector2F> verticalMinorVertices;
        private readonly ArrayStorage<Vector2F> stripeVertices;

        /// <summary>
        /// stripeIndices and stripeIndexCount are filled by BuildGridStripes and read by
        /// DrawGridStripes, with six indices per stripe quad.
        /// </summary>
        private readonly ArrayStorage<uint> stripeIndices;
        /// <summary>
        /// One vertex buffer cache and one index buffer cache serve every draw; each call refills
        /// them with the array that draw needs.
        /// </summary>
        private readonly VertexBufferBindingCache<Vector2F> vertexBufferCache;
        private readonly IndexBufferCache indexBufferCache;
        private int stripeIndexCount;

        static Axes2DRenderer()
        {
            BorderColor = Colors.Black;
            LeftLabelAlignment = new Vector2F(-1f, -0.5f);
            RightLabelAlignment = new Vector2F(0f, -0.5f);
            RightTitleAlignment = new Vector2F(-0.5f, -0.5f);
            BottomLabelAlignment = new Vector2F(-0.5f, 0f);
            TopLabelAlignment = new Vector2F(-0.5f, -1f);
            // The product translates by -0.5 and scales by (2, -2), mapping the unit square to
            // clip space with y flipped: x 0 → -1 and 1 → 1, y 0 → 1 (top) and 1 → -1 (bottom).
            // This is why vertical-axis geometry stores 1 - RelativePosition, which puts relative
            // 0 at the bottom.
            NormalizedToClipTransform = Matrix4F.Translation(-0.5f, -0.5f, 0f) * Matrix4F.Scaling(2f, -2f, 1f);
        }

        /// <summary>
        /// Tick caches and CPU arrays are created up front. Both GPU caches are bound to the
        /// chart's render device and are released in Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Axes2DRenderer(ChartCore chart, AxesSettings settings) : base(chart, settings)
        {
            horizontalTickCache = new AxisTickCache();
            verticalTickCache = new AxisTickCache();

            horizontalMajorVertices = new ArrayStorage<Vector2F>(6);
            verticalMajorVertices = new ArrayStorage<Vector2F>(6);
            horizontalMinorVertices = new ArrayStorage<Vector2F>(6);
            verticalMinorVertices = new ArrayStorage<Vector2F>(6);
            stripeVertices = new ArrayStorage<Vector2F>(6);
            labelQuads = new ArrayStorage<TextQuad>(6);
            stripeIndices = new ArrayStorage<uint>(6);
            vertexBufferCache = new VertexBufferBindingCache<Vector2F>(chart.RenderCore.Device);
            indexBufferCache = new IndexBufferCache(chart.RenderCore.Device);
        }

        /// <summary>
        /// Releases the two GPU buffer caches created in the constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            indexBufferCache.Dispose();
            vertexBufferCache.Dispose();
        }

        /// <summary>
        /// Bundles the renderer and the current viewport so that the tick helpers take a single ref
        /// argument.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct AxisUpdateContext
        {
            public Axes2DRenderer Owner;
            public Viewport Viewport;
        }

        /// <summary>
        /// Captures the layout, refreshes ticks and draws the stripes behind the grid. Each side of
        /// scaledViewportRect is divided by the target scaling: for example, a 1600-wide viewport
        /// at scaling 2 gives 800. The identity custom transform and NormalizedToClipTransform are
        /// set before drawing because the stripe vertices are in the unit square.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Render(Viewport viewport, LayoutState layout)
        {
            layoutState = layout;
            viewportRect = layout.GetViewportRect();
            renderSize = layout.GetContentSize();
            scaledViewportRect = new PointAndSizeF(viewportRect.Left / layout.GetTargetObjectScaling(), viewportRect.Top / layout.GetTargetObjectScaling(),
                viewportRect.Width / layout.GetTargetObjectScaling(), viewportRect.Height / layout.GetTargetObjectScaling());
            UpdateTicks(viewport);
            DataStore.SetCustomTransform(Matrix4F.Identity);
            DataStore.SetViewTransform(NormalizedToClipTransform);
            DrawGridStripes();
        }

        /// <summary>
        /// Axis bar thicknesses already multiplied by the target scaling. The tick clip strips are
        /// pushed outward by these amounts.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct AxisLayoutState
        {
            public Axes2DRenderer Owner;
            public float BottomThickness;
            public float LeftThickness;
        }

        /// <summary>
        /// Picks the axis and scale for each viewport direction, refreshes both tick caches, and
        /// rebuilds geometry only for a direction whose cache reported a change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTicks(Viewport viewport)
        {
            var context = default(AxisUpdateContext);
            context.Owner = this;
            context.Viewport = viewport;

            cartesianSettings = Settings.Axes2D.CartesianSettings;
            horizontalAxis = GetAxis(context.Viewport.HorizontalIndex, ref context);
            horizontalScale = GetScale(context.Viewport.HorizontalIndex, ref context);
            verticalAxis = GetAxis(context.Viewport.VerticalIndex, ref context);
            verticalScale = GetScale(context.Viewport.VerticalIndex, ref context);
            // A true result from UpdateTicksWithDelegate skips the rebuild below, so the
            // previously built vertex arrays stay in use together with the cached tick result.
            var horizontalUnchanged = horizontalTickCache.UpdateTicksWithDelegate(CreateCalculationDescription(horizontalAxis,
                context.Viewport.HorizontalIndex, scaledViewportRect.Width, ref context), horizontalScale,
                cartesianSettings.CustomTickCalculator, context.Viewport.HorizontalIndex);
            var verticalUnchanged =
                verticalTickCache.UpdateTicksWithDelegate(
                    CreateCalculationDescription(verticalAxis, context.Viewport.VerticalIndex, scaledViewportRect.Height,
                        ref context), verticalScale, cartesianSettings.CustomTickCalculator,
                        context.Viewport.VerticalIndex);
            // For example, a vertical range from 10 down to 0 gives 0 - 10 < 0, so the axis counts
            // as inverted.
            isVerticalInverted = context.Viewport.RightTop[context.Viewport.VerticalIndex] -
                      context.Viewport.LeftBottom[context.Viewport.VerticalIndex] < 0;
            horizontalTicks = horizontalTickCache.Result;
            verticalTicks = verticalTickCache.Result;
            if (!horizontalUnchanged)
            {
                BuildHorizontalGridVertices(ref context);
            }

            // Stripes are built from the vertical major ticks, so they are rebuilt only together
            // with the vertical grid vertices.
            if (verticalUnchanged) return;
            BuildVerticalGridVertices(ref context);
            BuildGridStripes(ref context);
        }

        /// <summary>
        /// The stroke is 1 layout unit times the scaling, and the rectangle grows by half of it on
        /// every side. At scaling 2 the thickness is 2, so the rectangle moves up and left by 1 and
        /// gains 2 in width and height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawBorder()
        {
            if (!Settings.Axes2D.CartesianSettings.IsBorderVisible)
            {
                return;
            }
            var thickness = 1f * layoutState.GetTargetObjectScaling();
            DataStore.DrawRect(new PointAndSizeF(viewportRect.Left - thickness / 2f,
                viewportRect.Top - thickness / 2f, viewportRect.Width + thickness,
                viewportRect.Height + thickness), BorderColor, thickness);
        }

        /// <summary>
        /// A visibility flag of None for a direction skips both of that direction's label rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawTickLabels()
        {
            if (cartesianSettings.HorizontalVisibilityFlags != HorizontalAxis2DVisibilityFlags.None)
            {
                DrawHorizontalTickLabels();
            }

            if (cartesianSettings.VerticalVisibilityFlags != VerticalAxis2DVisibilityFlags.None)
            {
                DrawVerticalTickLabels();
            }
        }

        /// <summary>
        /// Clips to the viewport so the unit-square lines stay within the plot rectangle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawGridLines()
        {
            SetClip(viewportRect);

            DrawMajorGridLines();
            DrawMinorGridLines();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawTitles()
        {
            if (cartesianSettings.HorizontalVisibilityFlags != HorizontalAxis2DVisibilityFlags.None)
            {
                DrawHorizontalTitles();
            }

            if (cartesianSettings.VerticalVisibilityFlags != VerticalAxis2DVisibilityFlags.None)
            {
                DrawVerticalTitles();
            }
        }

        /// <summary>
        /// Uploads the stripe vertices and indices built by BuildGridStripes and draws
        /// stripeIndexCount indices, clipped to the viewport. When stripes are hidden, nothing is
        /// drawn, but the geometry is still built in UpdateTicks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawGridStripes()
        {
            if (!Settings.Axes2D.CartesianSettings.IsGridStripeVisible)
            {
                return;
            }
            SetClip(viewportRect);
            DataStore.RenderDataAreaBoundLines(vertexBufferCache.UpdateVertices(stripeVertices.Values), indexBufferCache.UpdateIndices(
                    stripeIndices.Values), stripeIndexCount,
                Settings.Axes2D.CartesianSettings.GridStripeColor, false);
        }

        /// <summary>
        /// Draws grid lines, border, axis bars, ticks, titles and labels, in that order. It reads
        /// horizontalAxis, verticalAxis, layoutState and the tick results that Render sets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Update()
        {
            var axisLayout = default(AxisLayoutState);
            axisLayout.Owner = this;
            // Bar thicknesses are scaled once here and shared by DrawAxisLines and the tick clip
            // strips.
            axisLayout.BottomThickness = horizontalAxis.AxisThickness * layoutState.GetTargetObjectScaling();
            axisLayout.LeftThickness = verticalAxis.AxisThickness * layoutState.GetTargetObjectScaling();

            // The same transforms as in Render are set again because the grid and tick draws below
            // use unit-square vertices.
            DataStore.SetCustomTransform(Matrix4F.Identity);
            DataStore.SetViewTransform(NormalizedToClipTransform);

            DrawGridLines();
            DrawBorder();
            DrawAxisLines(ref axisLayout);
            DrawTicks(ref axisLayout);
            DrawTitles();
            DrawTickLabels();
        }

        /// <summary>
        /// Viewport index 0, 1 and 2 select the X, Y and Z axis settings. Any other index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ScallableAxis2D GetAxis(int index, ref AxisUpdateContext context)
        {
            switch (index)
            {
                case 0:
                    return Settings.Axes2D.X;
                case 1:
                    return Settings.Axes2D.Y;
                case 2:
                    return Settings.Axes2D.Z;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        /// <summary>
        /// Same index mapping as GetAxis, applied to the data scales.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataScale GetScale(int index, ref AxisUpdateContext context)
        {
            switch (index)
            {
                case 0:
                    return Settings.Scales.X;
                case 1:
                    return Settings.Scales.Y;
                case 2:
                    return Settings.Scales.Z;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        /// <summary>
        /// The tick range runs from the viewport's LeftBottom to its RightTop value along the
        /// index. The last argument is the axis length divided by DesiredUnitsPerTick: an 800-unit
        /// width with 100 per tick gives 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AxisCalculationDescription CreateCalculationDescription(ScallableAxis2D axis, int index, float length, ref AxisUpdateContext context) =>
            new AxisCalculationDescription(
                new TickCalculationOptions
                {
                    CountMinorTicksOnSegment10 = axis.CountMinorTicksOnSegment10,
                    CountMinorTicksOnSegment5 = axis.CountMinorTicksOnSegment5,
                    CountMinorTicksOnSegment2 = axis.CountMinorTicksOnSegment2
                }, context.Viewport.LeftBottom[index], context.Viewport.RightTop[index],
                length / axis.DesiredUnitsPerTick);

        /// <summary>
        /// Each horizontal tick becomes a vertical line from y 0 to y 1 at x = RelativePosition,
        /// using two vertices per tick. For example, a tick at 0.25 yields (0.25, 0) and (0.25, 1).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildHorizontalGridVertices(ref AxisUpdateContext context)
        {
            var majorTicks = horizontalTicks.MajorTicks;
            var index = 0;
            var vertices = horizontalMajorVertices.EnsureCapacity(majorTicks.Count * 2);
            foreach (var majorTick in majorTicks)
            {
                vertices[index++] = new Vector2F((float) majorTick.RelativePosition, 0.0f);
                vertices[index++] = new Vector2F((float) majorTick.RelativePosition, 1f);
            }

            index = 0;
            var minorTicks = horizontalTicks.MinorTicks;
            vertices = horizontalMinorVertices.EnsureCapacity(minorTicks.Count * 2);
            foreach (var minorTick in minorTicks)
            {
                vertices[index++] = new Vector2F((float) minorTick.RelativePosition, 0.0f);
                vertices[index++] = new Vector2F((float) minorTick.RelativePosition, 1f);
            }
        }

        /// <summary>
        /// Each vertical tick becomes a horizontal line across x 0..1 at y = 1 - RelativePosition.
        /// A tick at relative 0.25 is therefore stored at y 0.75, which lies a quarter of the way
        /// up from the bottom after the view transform's flip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildVerticalGridVertices(ref AxisUpdateContext context)
        {
            var majorTicks = verticalTicks.MajorTicks;
            var index = 0;
            var vertices = verticalMajorVertices.EnsureCapacity(majorTicks.Count * 2);
            foreach (var majorTick in majorTicks)
            {
                vertices[index++] = new Vector2F(0.0f, 1f - (float) majorTick.RelativePosition);
                vertices[index++] = new Vector2F(1f, 1f - (float) majorTick.RelativePosition);
            }

            index = 0;
            var minorTicks = verticalTicks.MinorTicks;
            vertices = verticalMinorVertices.EnsureCapacity(minorTicks.Count * 2);
            foreach (var minorTick in minorTicks)
            {
                vertices[index++] = new Vector2F(0.0f, 1f - (float) minorTick.RelativePosition);
                vertices[index++] = new Vector2F(1f, 1f - (float) minorTick.RelativePosition);
            }
        }

        /// <summary>
        /// Fills bands between vertical major ticks by pairing ticks (i, i+1), starting at the
        /// first even-numbered tick and stepping by two. An odd first tick adds a leading band from
        /// the start edge to that tick, and an even last tick adds a trailing band from it to the
        /// far edge. Each band is four vertices (two edges across x 0..1) drawn as two triangles.
        /// With no major ticks, the method returns and the earlier stripe data stays in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildGridStripes(ref AxisUpdateContext context)
        {
            var array = verticalTicks.MajorTicks.ToArray();
            if (array.Length == 0)
            {
                return;
            }
            var firstPairStart = array[0].IsEvenTickNumber ? 0 : 1;
            // Five ticks flagged even, odd, even, odd, even give a start of 0 and a pairCount of 2
            // (pairs 0-1 and 2-3), no leading band, and a trailing band from tick 4: 3 bands, 12
            // vertices. Four ticks flagged odd, even, odd, even give a start of 1, one pair (1-2),
            // plus a leading and a trailing band: also 3.
            var pairCount = (array.Length - firstPairStart) / 2;
            int leadingStripe;
            if (array[0].IsEvenTickNumber)
                leadingStripe = 0;
            else
                leadingStripe = 1;
            int stripeCount = leadingStripe + (array.Last().IsEvenTickNumber ? 1 : 0) + pairCount;
            var vector2FArray = stripeVertices.EnsureCapacity(stripeCount * 4);
            var vertexCount = 0;
            if (!array[0].IsEvenTickNumber)
            {
                // Leading band edge: y 1 is the bottom of the unit square (relative 0), or y 0
                // when the vertical axis is inverted.
                vector2FArray[vertexCount++] = new Vector2F(0.0f, isVerticalInverted ? 0.0f : 1f);
                vector2FArray[vertexCount++] = new Vector2F(1f, isVerticalInverted ? 0.0f : 1f);
                vector2FArray[vertexCount++] = new Vector2F(0.0f, 1f - (float) array[0].RelativePosition);
                vector2FArray[vertexCount++] = new Vector2F(1f, 1f - (float) array[0].RelativePosition);
            }
            for (var i = firstPairStart; i < array.Length - 1; i+=2)
            {
                vector2FArray[vertexCount++] = new Vector2F(0.0f, 1f - (float) array[i].RelativePosition);
                vector2FArray[vertexCount++] = new Vector2F(1f, 1f - (float) array[i].RelativePosition);
                vector2FArray[vertexCount++] = new Vector2F(0.0f, 1f - (float) array[i + 1].RelativePosition);
                vector2FArray[vertexCount++] = new Vector2F(1f, 1f - (float) array[i + 1].RelativePosition);
            }

            var majorTick = array.Last();
            if (majorTick.IsEvenTickNumber)
            {
                vector2FArray[vertexCount++] = new Vector2F(0.0f, 1f - (float) majorTick.RelativePosition);
                vector2FArray[vertexCount++] = new Vector2F(1f, 1f - (float) majorTick.RelativePosition);
                // The trailing band ends at the top edge, y 0, or at y 1 when the axis is
                // inverted.
                vector2FArray[vertexCount++] = new Vector2F(0.0f, isVerticalInverted ? 1f : 0.0f);
                vector2FArray[vertexCount++] = new Vector2F(1f, isVerticalInverted ? 1f : 0.0f);
            }

            vertexBufferCache.UpdateVertices(vector2FArray);
            // Six indices per four-vertex band, forming triangles (v, v+1, v+2) and (v+2, v+1,
            // v+3). For example, 12 vertices give 18 indices, at bases 0, 4 and 8.
            var indexCount = 6 * (vertexCount / 4);
            var uintArray = stripeIndices.EnsureCapacity(indexCount);
            var vertexIndex = 0U;
            var index = 0U;
            for (; vertexIndex < vertexCount - 1; vertexIndex += 4U)
            {
                uintArray[index++] = vertexIndex;
                uintArray[index++] = vertexIndex + 1U;
                uintArray[index++] = vertexIndex + 2U;
                uintArray[index++] = vertexIndex + 2U;
                uintArray[index++] = vertexIndex + 1U;
                uintArray[index++] = vertexIndex + 3U;
            }

            indexBufferCache.UpdateIndices(uintArray);
            // DrawGridStripes draws this many indices.
            stripeIndexCount = indexCount;
        }

        /// <summary>
        /// Labels are pushed out past the ticks only for outer ticks; inner ticks count as size 0.
        /// A log scale with scientific formatting picks TickLabelLogFormat and passes the same flag
        /// to the TextStyle. The 1 bit of the visibility flags draws the row below the plot and the
        /// 2 bit the row above it, and both rows reuse labelQuads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHorizontalTickLabels()
        {
            HorizontalLabelState state = new HorizontalLabelState
            {
                TickSize = horizontalAxis.TickPresentationType == TickPresentationTypes.Outer
                    ? horizontalAxis.MajorTickSize
                    : 0.0f
            };
            var flag = horizontalScale == DataScale.Log && horizontalAxis.UseScientificFormatForLog;
            state.LabelFormat = flag ? horizontalAxis.TickLabelLogFormat : horizontalAxis.TickLabelFormat;
            state.MajorTicks = horizontalTicks.MajorTicks;
            // Sized to the major tick count so every tick has a quad slot.
            state.LabelVertices = labelQuads.EnsureCapacity(state.MajorTicks.Count);
            var tickLabelFont = horizontalAxis.TickLabelFont;
            var tickLabelColor = horizontalAxis.TickLabelColor;
            state.LabelStyle = new TextStyle(tickLabelFont, tickLabelColor, flag);
            if (((int) cartesianSettings.HorizontalVisibilityFlags & 1) != 0)
            {
                DrawHorizontalLabelRow(scaledViewportRect.Top + scaledViewportRect.Height, 1f, BottomLabelAlignment, ref state);
            }
            if (((int) cartesianSettings.HorizontalVisibilityFlags & 2) == 0) return;
            DrawHorizontalLabelRow(scaledViewportRect.Top, -1f, TopLabelAlignment, ref state);
        }

        /// <summary>
        /// Inputs shared by one horizontal label row. LabelVertices is the reusable quad array
        /// sized to the major tick count.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct HorizontalLabelState
        {
            public float TickSize;

            public ReadOnlyCollection<MajorTick> MajorTicks;

            public string LabelFormat;

            public TextQuad[] LabelVertices;

            public TextStyle LabelStyle;
        }

        /// <summary>
        /// As set in DrawHorizontalLabelRow, LabelOffsetX holds the row's baseline y and
        /// LabelOffsetY its direction (1 for down, -1 for up).
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct LabelOffset
        {
            public float LabelOffsetX;

            public float LabelOffsetY;
        }

        /// <summary>
        /// Keeps the end labels on screen. The last label is shifted left so its right edge is at
        /// most renderSize.X, and the first (when there are at least two) is shifted so its left
        /// edge is at least 0. For these two the X alignment is applied here and the quad gets (0,
        /// alignment.Y), while middle labels pass the full alignment. With a single tick, only the
        /// last-label branch runs and fills index 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHorizontalLabelRow(float baseline, float direction, Vector2F alignment, ref HorizontalLabelState state)
        {
            var offset = new LabelOffset
            {
                LabelOffsetX = baseline,
                LabelOffsetY = direction
            };
            if (state.MajorTicks.Count > 0)
            {
                var i = state.MajorTicks.Count - 1;
                var majorTick = state.MajorTicks[i];
                var position = GetHorizontalLabelPosition(majorTick.RelativePosition, ref state, ref offset);
                string text = majorTick.Value.ToString(state.LabelFormat);
                var sizeOfTheText = DataStore.MeasureText(text, horizontalAxis.TickLabelFont);
                // Anchor x 500, text width 40 and alignment -0.5 give 480. With renderSize.X at
                // 510, the clamp to 510 - 40 moves the label to 470.
                var vector2F = new Vector2F(Math.Min(position.X + sizeOfTheText.X * alignment.X, renderSize.X - sizeOfTheText.X),
                    position.Y);
                state.LabelVertices[i] = new TextQuad(text, vector2F, new Vector2F(0.0f, alignment.Y));
            }
            if (state.MajorTicks.Count >= 2)
            {
                const int i = 0;
                var majorTick = state.MajorTicks[0];
                var position = GetHorizontalLabelPosition(majorTick.RelativePosition, ref state, ref offset);
                string text = majorTick.Value.ToString(state.LabelFormat);
                var sizeOfTheText = DataStore.MeasureText(text, horizontalAxis.TickLabelFont);
                position = new Vector2F(Math.Max(0.0f, position.X + sizeOfTheText.X * alignment.X), position.Y);
                state.LabelVertices[i] = new TextQuad(text, position, new Vector2F(0.0f, alignment.Y));
            }

            for (var i = 1; i < state.MajorTicks.Count - 1; ++i)
            {
                var majorTick = state.MajorTicks[i];
                var vector2F = GetHorizontalLabelPosition(majorTick.RelativePosition, ref state, ref offset);

                state.LabelVertices[i] = new TextQuad(majorTick.Value.ToString(state.LabelFormat), vector2F,
                    alignment);
            }

            // The tick count is passed so that only the quads filled above are drawn.
            DataStore.DrawLabels(state.LabelVertices, state.MajorTicks.Count, state.LabelStyle,
                layoutState.GetTargetObjectScaling());
        }

        /// <summary>
        /// x follows the tick across the scaled viewport. y is the baseline plus direction times
        /// (tick size + 2): baseline 500, outer tick size 5 and direction 1 give 507.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Vector2F GetHorizontalLabelPosition(double relativePosition, ref HorizontalLabelState state, ref LabelOffset offset) =>
            new Vector2F(scaledViewportRect.Left + (float) relativePosition * scaledViewportRect.Width,
                offset.LabelOffsetX + offset.LabelOffsetY * (state.TickSize + 2f));

        /// <summary>
        /// Same format and style rules as the horizontal labels. The 1 bit draws the column left of
        /// the plot and the 2 bit the column right of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawVerticalTickLabels()
        {
            var state = new VerticalLabelState
            {
                TickSize = verticalAxis.TickPresentationType == TickPresentationTypes.Outer
                    ? verticalAxis.MajorTickSize
                    : 0.0f
            };
            var flag = verticalScale == DataScale.Log && verticalAxis.UseScientificFormatForLog;
            state.LabelFormat = flag ? verticalAxis.TickLabelLogFormat : verticalAxis.TickLabelFormat;
            state.MajorTicks = verticalTicks.MajorTicks;
            state.LabelVertices =
                labelQuads.EnsureCapacity(state.MajorTicks.Count);
            var tickLabelFont = verticalAxis.TickLabelFont;
            var tickLabelColor = verticalAxis.TickLabelColor;
            state.LabelStyle = new TextStyle(tickLabelFont, tickLabelColor, flag);
            if (((int) cartesianSettings.VerticalVisibilityFlags & 1) != 0)
                DrawVerticalLabelColumn(scaledViewportRect.Left, -1f, LeftLabelAlignment, ref state);
            if (((int) cartesianSettings.VerticalVisibilityFlags & 2) == 0) return;
            DrawVerticalLabelColumn(scaledViewportRect.Left + scaledViewportRect.Width, 1f, RightLabelAlignment, ref state);
        }

        [StructLayout(LayoutKind.Auto)]
        private struct VerticalLabelState
        {
            public ReadOnlyCollection<MajorTick> MajorTicks;

            public float TickSize;

            public TextQuad[] LabelVertices;

            public string LabelFormat;

            public TextStyle LabelStyle;
        }

        /// <summary>
        /// Every label sits at x = baseline + direction * (tick size + 2) and y = top + height -
        /// RelativePosition * height, so relative 0 lands on the bottom edge. Top 50, height 400
        /// and relative 0.25 give y 350. Unlike the horizontal row, no end labels are clamped here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawVerticalLabelColumn(float baseline, float direction, Vector2F alignment, ref VerticalLabelState state)
        {
            for (var i = 0; i < state.MajorTicks.Count; ++i)
            {
                var majorTick = state.MajorTicks[i];
                var vector2F = new Vector2F(baseline + direction * (state.TickSize + 2f),
                    scaledViewportRect.Top + scaledViewportRect.Height - (float) majorTick.RelativePosition * scaledViewportRect.Height);

                state.LabelVertices[i] = new TextQuad(
                    majorTick.Value.ToString(state.LabelFormat), vector2F, alignment);
            }

            DataStore.DrawLabels(state.LabelVertices, state.MajorTicks.Count,
                state.LabelStyle, layoutState.GetTargetObjectScaling());
        }

        /// <summary>
        /// Each set is drawn as a line list with two vertices per tick and no index buffer. The
        /// shared vertex cache is refilled before each of the two calls, and thickness is the
        /// configured value times the target scaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawMajorGridLines()
        {
            if (cartesianSettings.IsMajorGridLinesVisible)
            {
                DataStore.DrawLines(vertexBufferCache.UpdateVertices(horizontalMajorVertices.Values), null,
                    horizontalTicks.MajorTicks.Count * 2, cartesianSettings.MajorGridLinesColor,
                    cartesianSettings.MajorGridLinesThickness * layoutState.GetTargetObjectScaling(), false);
            }

            if (!cartesianSettings.IsMajorGridLinesVisible)
            {
                return;
            }
            DataStore.DrawLines(vertexBufferCache.UpdateVertices(verticalMajorVertices.Values), null,
                verticalTicks.MajorTicks.Count * 2, cartesianSettings.MajorGridLinesColor,
                cartesianSettings.MajorGridLinesThickness * layoutState.GetTargetObjectScaling(), false);
        }

        /// <summary>
        /// Minor lines use a fixed thickness of 1 layout unit times the scaling, not a configured
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawMinorGridLines()
        {
            if (cartesianSettings.IsMinorGridLinesVisible)
            {
                DataStore.DrawLines(vertexBufferCache.UpdateVertices(horizontalMinorVertices.Values), null,
                    horizontalTicks.MinorTicks.Count * 2, cartesianSettings.MinorGridLinesColor,
                    1f * layoutState.GetTargetObjectScaling(), false);
            }

            if (!cartesianSettings.IsMinorGridLinesVisible)
            {
                return;
            }
            DataStore.DrawLines(vertexBufferCache.UpdateVertices(verticalMinorVertices.Values), null,
                verticalTicks.MinorTicks.Count * 2, cartesianSettings.MinorGridLinesColor,
                1f * layoutState.GetTargetObjectScaling(), false);
        }

        /// <summary>
        /// The left title sits at offset 0 and moves outward (-1) with LeftLabelAlignment. The
        /// right title sits at the scaled width and moves right with RightTitleAlignment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawVerticalTitles()
        {
            if (((int) cartesianSettings.VerticalVisibilityFlags & 1) != 0)
            {
                DrawVerticalTitle(0f, -1f, LeftLabelAlignment);
            }

            if (((int) cartesianSettings.VerticalVisibilityFlags & 2) == 0)
            {
                return;
            }

            DrawVerticalTitle(scaledViewportRect.Width, 1f, RightTitleAlignment);
        }

        /// <summary>
        /// The bottom title sits at the scaled height and moves down; the top title sits at 0 and
        /// moves up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHorizontalTitles()
        {
            if (((int) cartesianSettings.HorizontalVisibilityFlags & 1) != 0)
            {
                DrawHorizontalTitle(scaledViewportRect.Height, 1f, BottomLabelAlignment);
            }

            if (((int) cartesianSettings.HorizontalVisibilityFlags & 2) == 0)
            {
                return;
            }

            DrawHorizontalTitle(0f, -1f, TopLabelAlignment);
        }

        /// <summary>
        /// Centered on the scaled viewport's width, with y = top + offset + direction *
        /// (AxisThickness + HorizontalTitleOffset). Top 20, height 300, thickness 2 and title
        /// offset 30 put the bottom title at y 352.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHorizontalTitle(float offset, float direction, Vector2F alignment)
        {
            var font = horizontalAxis.TitleLabelFont;
            var color = horizontalAxis.TitleLabelColor;
            var title = horizontalAxis.Title;
            var textDraw = default(TextLabel);
            textDraw.Text = title;
            textDraw.SetSize(alignment);
            textDraw.SetFont(font);
            textDraw.IsVertical = false;
            textDraw.Position = new Vector2F(scaledViewportRect.Left + scaledViewportRect.Width / 2f,
                scaledViewportRect.Top + offset + direction * (horizontalAxis.AxisThickness +
                                                  Settings.Axes2D.CartesianSettings.HorizontalTitleOffset));
            textDraw.SetColor(color);
            DataStore.DrawLabel(ref textDraw, layoutState.GetTargetObjectScaling());
        }

        /// <summary>
        /// Text is laid out vertically and centered on the viewport height. x moves out from the
        /// left or right edge by AxisThickness + VerticalTitleOffset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawVerticalTitle(float offset, float direction, Vector2F alignment)
        {
            var font = verticalAxis.TitleLabelFont;
            var color = verticalAxis.TitleLabelColor;
            var title = verticalAxis.Title;
            var textDraw = default(TextLabel);
            textDraw.Text = title;
            textDraw.SetSize(alignment);
            textDraw.SetFont(font);
            textDraw.IsVertical = true;
            textDraw.Position = new Vector2F(
                scaledViewportRect.Left + offset + direction * (verticalAxis.AxisThickness +
                                           Settings.Axes2D.CartesianSettings.VerticalTitleOffset),
                scaledViewportRect.Top + scaledViewportRect.Height / 2f);
            textDraw.SetColor(color);
            DataStore.DrawLabel(ref textDraw, layoutState.GetTargetObjectScaling());
        }

        /// <summary>
        /// The horizontal bar fills the strip just below the viewport, BottomThickness tall and one
        /// unit wider than the viewport. The vertical bar fills the strip just left of the
        /// viewport, starting one unit above the top and reaching the bottom edge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawAxisLines(ref AxisLayoutState axisLayout)
        {
            DataStore.FillRect(new PointAndSizeF(viewportRect.Left, viewportRect.Top + viewportRect.Height,
                viewportRect.Width + 1f, axisLayout.BottomThickness), horizontalAxis.AxisColor);
            DataStore.FillRect(new PointAndSizeF(viewportRect.Left - axisLayout.LeftThickness, viewportRect.Top - 1f,
                axisLayout.LeftThickness, viewportRect.Height + 1f), verticalAxis.AxisColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawTicks(ref AxisLayoutState axisLayout)
        {
            DrawHorizontalTicks(ref axisLayout);
            DrawVerticalTicks(ref axisLayout);
        }

        /// <summary>
        /// Tick marks reuse the full-height grid vertex arrays, and clipping each draw to a thin
        /// strip beside the axis cuts them to tick length. Counts come from the tick cache's
        /// current result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHorizontalTicks(ref AxisLayoutState axisLayout)
        {
            if (cartesianSettings.HorizontalVisibilityFlags == HorizontalAxis2DVisibilityFlags.None)
            {
                return;
            }
            DrawHorizontalTickSet(horizontalMajorVertices.Values, horizontalTickCache.Result.MajorTicks.Count * 2, horizontalAxis.MajorTickSize,
                horizontalAxis.MajorTickThickness, horizontalAxis.MajorTickColor, ref axisLayout);
            DrawHorizontalTickSet(horizontalMinorVertices.Values, horizontalTickCache.Result.MinorTicks.Count * 2, horizontalAxis.MinorTickSize,
                horizontalAxis.MinorTickThickness, horizontalAxis.MinorTickColor, ref axisLayout);
        }

        /// <summary>
        /// The strip is height tall and starts at viewport top + offset + direction *
        /// BottomThickness, spanning the viewport width.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClipHorizontalTicks(float height, float offset, float direction, ref AxisLayoutState axisLayout) => SetClip(new PointAndSizeF(
            viewportRect.Left, viewportRect.Top + offset + direction * axisLayout.BottomThickness, viewportRect.Width, height));

        /// <summary>
        /// Outer bottom ticks start below the axis bar: top 100, height 400, bar 2 and length 5
        /// give y 502 to 507. Inner bottom ticks sit inside the plot from height - length. Outer
        /// top ticks end above the top by the bar thickness, and inner top ticks span the first
        /// length units below the top.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHorizontalTickSet(Vector2F[] vertices, int vertexCount, float size, float thickness, Color4 color, ref AxisLayoutState axisLayout)
        {
            var batch = new HorizontalTickBatch
            {
                VertexCount = vertexCount,
                Color = color,
                Length = size * layoutState.GetTargetObjectScaling(),
                Thickness = thickness * layoutState.GetTargetObjectScaling(),
                VertexBinding = vertexBufferCache.UpdateVertices(vertices)
            };
            if (((int) cartesianSettings.HorizontalVisibilityFlags & 1) != 0)
            {
                if (horizontalAxis.TickPresentationType == TickPresentationTypes.Outer)
                {
                    DrawHorizontalTickBatch(viewportRect.Height, 1f, ref axisLayout, ref batch);
                }
                else
                {
                    DrawHorizontalTickBatch(viewportRect.Height - batch.Length, 0.0f, ref axisLayout, ref batch);
                }
            }

            if (((int) cartesianSettings.HorizontalVisibilityFlags & 2) == 0)
            {
                return;
            }

            if (horizontalAxis.TickPresentationType == TickPresentationTypes.Outer)
            {
                DrawHorizontalTickBatch(-batch.Length, -1f, ref axisLayout, ref batch);
                return;
            }

            DrawHorizontalTickBatch(0.0f, 0.0f, ref axisLayout, ref batch);
        }

        /// <summary>
        /// Length and Thickness are already multiplied by the scaling. VertexBinding is the shared
        /// vertex buffer after this set's array was uploaded.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct HorizontalTickBatch
        {
            public float Length;

            public VertexBufferBinding VertexBinding;

            public int VertexCount;

            public Color4 Color;

            public float Thickness;
        }

        /// <summary>
        /// The clip is set before DrawLines because the clip is what shortens the full grid lines
        /// to tick marks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHorizontalTickBatch(float offset, float direction, ref AxisLayoutState axisLayout, ref HorizontalTickBatch
            batch)
        {
            ClipHorizontalTicks(batch.Length, offset, direction, ref axisLayout);
            DataStore.DrawLines(batch.VertexBinding, null, batch.VertexCount,
                batch.Color, batch.Thickness, false);
        }

        /// <summary>
        /// Same scheme as the horizontal ticks, but using the full-width horizontal grid lines.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawVerticalTicks(ref AxisLayoutState axisLayout)
        {
            if (cartesianSettings.VerticalVisibilityFlags == VerticalAxis2DVisibilityFlags.None)
            {
                return;
            }
            DrawVerticalTickSet(verticalMajorVertices.Values, verticalTickCache.Result.MajorTicks.Count * 2, verticalAxis.MajorTickSize,
                verticalAxis.MajorTickThickness, verticalAxis.MajorTickColor, ref axisLayout);
            DrawVerticalTickSet(verticalMinorVertices.Values, verticalTickCache.Result.MinorTicks.Count * 2, verticalAxis.MinorTickSize,
                verticalAxis.MinorTickThickness, verticalAxis.MinorTickColor, ref axisLayout);
        }

        /// <summary>
        /// The strip is width wide, placed at viewport left + offset + direction * LeftThickness,
        /// and spans the viewport height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClipVerticalTicks(float width, float offset, float direction, ref AxisLayoutState axisLayout)
        {
            SetClip(new PointAndSizeF(viewportRect.Left + offset + direction * axisLayout.LeftThickness,
                viewportRect.Top, width, viewportRect.Height));
        }

        /// <summary>
        /// Outer left ticks run from left - length - LeftThickness to left - LeftThickness, and
        /// inner left ticks span the first length units inside the plot. On the right, outer ticks
        /// start at the right edge plus LeftThickness and inner ticks end at the right edge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawVerticalTickSet(Vector2F[] vertices, int vertexCount, float size, float thickness, Color4 color, ref AxisLayoutState axisLayout)
        {
            var batch = new VerticalTickBatch
            {
                VertexCount = vertexCount,
                Color = color,
                Length = size * layoutState.GetTargetObjectScaling(),
                Thickness = thickness * layoutState.GetTargetObjectScaling(),
                VertexBinding = vertexBufferCache.UpdateVertices(vertices)
            };
            if (((int) cartesianSettings.VerticalVisibilityFlags & 1) != 0)
            {
                if (verticalAxis.TickPresentationType == TickPresentationTypes.Outer)
                {
                    DrawVerticalTickBatch(-batch.Length, -1f, ref axisLayout, ref batch);
                }
                else
                {
                    DrawVerticalTickBatch(0.0f, 0.0f, ref axisLayout, ref batch);
                }
            }

            if (((int) cartesianSettings.VerticalVisibilityFlags & 2) == 0)
            {
                return;
            }

            if (verticalAxis.TickPresentationType == TickPresentationTypes.Outer)
            {
                DrawVerticalTickBatch(viewportRect.Width, 1f, ref axisLayout, ref batch);
                return;
            }
            DrawVerticalTickBatch(viewportRect.Width - batch.Length, 0.0f, ref axisLayout, ref batch);
        }

        /// <summary>
        /// Same fields as HorizontalTickBatch, with Length and Thickness already scaled.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct VerticalTickBatch
        {
            public float Length;

            public VertexBufferBinding VertexBinding;

            public int VertexCount;

            public Color4 Color;

            public float Thickness;
        }

        /// <summary>
        /// Clips to a vertical strip beside the axis, then draws the full lines so only the
        /// tick-length part shows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawVerticalTickBatch(float offset, float direction, ref AxisLayoutState axisLayout, ref VerticalTickBatch
            batch)
        {
            ClipVerticalTicks(batch.Length, offset, direction, ref axisLayout);
            DataStore.DrawLines(batch.VertexBinding, null, batch.VertexCount,
                batch.Color, batch.Thickness, false);
        }
    }
}
