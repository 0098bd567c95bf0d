/*
 * Draws a value series as a line strip with optional markers, in one pickmap pass and two value
 * passes. The pickmap pass binds positions at slot 0 and pick indices at slot 1, and uses the
 * plain series shader adapter. The opaque and translucent passes set color-map render settings and
 * bind positions, per-vertex values at slot 1 and a vertex mask at slot 2. They then use
 * SeriesShaderAdapter2. DrawSeries is shared by all passes. It draws lines when the thickness is
 * positive and markers when a marker style is set, each over the reader's full vertex count.
 */
namespace ValueRendering.SeriesDrawing
{
    using TelteRel.Core;
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.Presenters;
    using TelteRel.Core.Presenters.Misc;
    using TelteRel.Core.RenderingCommon;
    using TelteRel.Core.Shaders.CommonShaderAdapters;
    using TelteRel.Interface.DataReaders;
    using TelteRel.Interface.Data;
    using TelteRel.Interface.PresentationData;
    using TelteRel.ValueData.DataReaders;
    using TelteRel.ValueData.PresentationData;
    using PositionSurrogates;
    using SharpDX.Direct3D;
    using PointShaders;
    using System.Runtime.CompilerServices;
    using SharpDX.Direct3D11;

    internal class SeriesDataRenderer : BaseDataRenderer<ValueSeries>
    {
        private readonly PositionBaseSurrogateReaderTracker<ValueSeries, PositionValueMaskSurrogate, IPositionValueMaskDataWriter, IDataReader<IPositionValueMaskDataWriter>> positionTracker;
        private readonly ColorMapContainerSurrogateTracker colorMapTracker;
        /// <summary>
        /// Used only by the value passes. seriesShaderAdapter is used only by the pickmap pass.
        /// </summary>
        private readonly SeriesShaderAdapter2 valueSeriesShaderAdapter;
        private readonly CommonShaderAdapter commonShaderAdapter;
        private readonly SeriesShaderAdapter seriesShaderAdapter;
        private readonly ColorMapShaderAdapter colorMapShaderAdapter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SeriesDataRenderer(ValueSeries series, int dataIndex, PresenterCreationArg creationArg,
            ColorMapContainerSurrogateTracker colorMapTracker, PositionBaseSurrogateReaderTracker<ValueSeries, PositionValueMaskSurrogate, IPositionValueMaskDataWriter, IDataReader<IPositionValueMaskDataWriter>> positionTracker) :
            base(series, dataIndex, creationArg)
        {
            valueSeriesShaderAdapter = ShaderAdaptersManager.GetShaderAdapter<SeriesShaderAdapter2>();
            seriesShaderAdapter = ShaderAdaptersManager.SeriesShaderAdapter;
            commonShaderAdapter = ShaderAdaptersManager.CommonShaderAdapter;
            colorMapShaderAdapter = ShaderAdaptersManager.ColorMapShaderAdapter;

            this.colorMapTracker = colorMapTracker;
            this.positionTracker = positionTracker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderPickmap(DrawCallInfo drawCallInfo)
        {
            SetupPositionBuffer(drawCallInfo);
            // In the pickmap pass, slot 1 holds pick indices instead of the values bound by
            // RenderWithValues.
            InputAssembler.SetVertexBuffers(1, PickIndexVbb);
            DrawSeries(drawCallInfo, seriesShaderAdapter);
        }
            
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderOpaque(DrawCallInfo drawCallInfo)
        {
            // The opaque and translucent passes draw identically.
            RenderWithValues(drawCallInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderTranslucent(DrawCallInfo drawCallInfo)
        {
            RenderWithValues(drawCallInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetupPositionBuffer(DrawCallInfo drawCallInfo)
        {
            // This topology applies to both the line draw and the marker draw in DrawSeries.
            InputAssembler.PrimitiveTopology = PrimitiveTopology.LineStrip;
            positionTracker.Surrogate.GetPositionVbb(out VertexBufferBinding positionBinding);
            InputAssembler.SetVertexBuffers(0, positionBinding);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawSeries(DrawCallInfo drawCallInfo, SeriesShaderAdapterBase shaderAdapter)
        {
            // Replaces any denormalization info set earlier on the common adapter with the default
            // before either draw.
            commonShaderAdapter.SetupDefaultDenormalizationInfo();

            // A thickness at or below float.Epsilon, including zero and negatives, skips the line
            // draw. Markers can still be drawn.
            if (!(RenderData.Thickness <= float.Epsilon))
            {
                // Thickness is scaled to the target. For example, a thickness of 2 at an
                // OnTargetObjectScaling of 1.5 gives 3.
                var thickness = RenderData.Thickness * drawCallInfo.OnTargetObjectScaling;

                if (RenderData.PatternStyle == PatternStyle.Solid)
                {
                    shaderAdapter.ConfigureForNoPattern(thickness);
                }
                else
                {
                    // Patterned lines are configured with a fixed (1, 1) scale.
                    shaderAdapter.ConfigureForPattern(thickness, RenderData.PatternStyle, new Vector2F(1, 1));
                }

                // The line draw and the marker draw each issue a separate draw call over all
                // vertices of the reader.
                Context.Draw(RenderData.Reader.VertexCount, 0);
            }

            if (RenderData.MarkerStyle != MarkerStyle.None)
            {
                // Marker size is scaled and then truncated to int. For example, size 5 at scaling
                // 1.5 gives 7.5, which becomes 7.
                shaderAdapter.ConfigureForMarkers((int) (RenderData.MarkerSize * drawCallInfo.OnTargetObjectScaling), RenderData.MarkerStyle);
                Context.Draw(RenderData.Reader.VertexCount, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderWithValues(DrawCallInfo drawCallInfo)
        {
            // Passing null bounds, unlike the raster renderer's explicit bounds, leaves the choice
            // of range to the color-map tracker.
            OneAxisBounds? bounds = null;
            colorMapTracker.SetupRenderSettings(ref bounds);
            SetupPositionBuffer(drawCallInfo);
            PositionValueMaskSurrogate surrogate = positionTracker.Surrogate;
            // The values and mask come from the same surrogate as the positions at slot 0, so all
            // three vertex streams describe the same vertices.
            InputAssembler.SetVertexBuffers(1, surrogate.ValuesBinding());
            InputAssembler.SetVertexBuffers(2, surrogate.GetVertexMaskBinding());
            DrawSeries(drawCallInfo, valueSeriesShaderAdapter);
        }
    }
}
