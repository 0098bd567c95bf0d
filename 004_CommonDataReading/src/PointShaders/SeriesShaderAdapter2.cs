/*
 * Supplies the shader objects for one series rendering setup to SeriesShaderAdapterBase, which
 * calls each Initialize method and takes its results through out parameters. Every shader is built
 * from byte code looked up by path through ValueDataShaders, and each input layout is built from
 * the byte code of the vertex shader it pairs with. The two layouts share their first three
 * elements, one per vertex buffer slot 0 to 2; the default layout adds a second attrColor,
 * semantic index 1, in slot 3. Pixel shaders come in pairs, one for lines and one for markers, for
 * the pattern, no-pattern and marker cases.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using SharpDX.DXGI;
using SharpDX.Direct3D11;
using TelteRel.ValueData.Shaders;

namespace PointShaders
{
    internal class SeriesShaderAdapter2 : SeriesShaderAdapterBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SeriesShaderAdapter2(DirectXCore directXCore) : base(directXCore)
        {
        }

        /// <summary>
        /// Produces two vertex shader and layout pairs: special from the position-color shader and
        /// default from the position-mask-color shader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeVertexShadersAndLayouts(out VertexShader defaultVertexShader, out VertexShader specialVertexShader, out InputLayout defaultInputLayout, out InputLayout specialInputLayout)
        {
            var vertexShaderByteCode = ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesDefaultLinePositionColorVertexShader.hlsl");
            // Three elements, each at offset 0 in its own vertex buffer slot, so positions, colors
            // and values live in separate buffers.
            specialInputLayout = new InputLayout(Device, vertexShaderByteCode, new InputElement[]
            {
                new InputElement("attrPosition", 0, Format.R32G32B32_Float, 0, 0),
                new InputElement("attrColor",    0, Format.R32_Float,       0, 1),
                new InputElement("attrValue",    0, Format.R8_SInt,         0, 2),
            });
            specialVertexShader = new VertexShader(Device, vertexShaderByteCode);
            var vertexShaderByteCode2 = ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesDefaultLinePositionMaskColorVertexShader.hlsl");
            // Same first three slots as the special layout, plus a fourth buffer in slot 3 read as
            // attrColor index 1, so the mask-aware shader needs four bound buffers.
            defaultInputLayout = new InputLayout(Device, vertexShaderByteCode2, new InputElement[]
            {
                new InputElement("attrPosition",    0, Format.R32G32B32_Float, 0, 0),
                new InputElement("attrColor",       0, Format.R32_Float,       0, 1),
                new InputElement("attrValue",       0, Format.R8_SInt,         0, 2),
                new InputElement("attrColor",       1, Format.R32_Float,       0, 3),
            });
            defaultVertexShader = new VertexShader(Device, vertexShaderByteCode2);
        }

        /// <summary>
        /// Three geometry shaders: marker triangles, plain lines and draggers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeGeometryShaders(out GeometryShader markerGeometryShader, out GeometryShader lineGeometryShader, out GeometryShader draggersGeometryShader)
        {
            markerGeometryShader = new GeometryShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesBumpCircleMarkersLinesTrianglesGeometryShader.hlsl"));
            lineGeometryShader = new GeometryShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesLinesOnlyGeometryShader.hlsl"));
            draggersGeometryShader = new GeometryShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesDraggersGeometryShader.hlsl"));
        }

        /// <summary>
        /// The first out value is the line shader, the second the marker shader; the two no-pattern
        /// and marker methods below keep this order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializePatternPixelShaders(out PixelShader pixelShader, out PixelShader markerPixelShader)
        {
            pixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesDefaultLinePositionMaskColorPatternPixelShader.hlsl"));
            markerPixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesBumpCircleMarkerPatternPixelShader.hlsl"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeNoPatternPixelShaders(out PixelShader pixelShader, out PixelShader markerPixelShader)
        {
            pixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesDefaultLinePositionMaskColorPixelShader.hlsl"));
            markerPixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/SeriesBumpDraggerPixelShader.hlsl"));
        }

        /// <summary>
        /// Here the pair is the default-layer and OIT-layer line marker shaders rather than a line
        /// and a marker shader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeMarkerPixelShaders(out PixelShader pixelShader, out PixelShader markerPixelShader)
        {
            pixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/LineMarkerDefaultLayerPixelShader.hlsl"));
            markerPixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataSeries/LineMarkerOitLayerPixelShader.hlsl"));
        }
    }
}
