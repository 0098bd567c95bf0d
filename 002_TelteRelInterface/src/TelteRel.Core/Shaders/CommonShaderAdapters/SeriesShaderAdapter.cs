using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using SharpDX.Direct3D11;
using ShaderContainers;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
    /// <summary>
    /// Default implementation of a shader adapter for chart series rendering.
    /// </summary>
    public class SeriesShaderAdapter : SeriesShaderAdapterBase
    {
        /// <summary>
        /// Nothing to add here. The base constructor calls every Initialize override below before
        /// this body runs, so the overrides depend only on Device and not on fields of this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SeriesShaderAdapter(DirectXCore renderCore) : base(renderCore)
        {
            
        }

        /// <summary>
        /// Initializes pattern and no pattern vertex shaders plus input layouts.
        /// </summary>
        /// <param name="patternVertexShader">Output pattern vertex shader object.</param>
        /// <param name="noPatternVertexShader">Output no pattern vertex shader object.</param>
        /// <param name="patternInputLayout">Output pattern geometry input layout.</param>
        /// <param name="noPatternInputLayout">Output no pattern geometry input layout.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeVertexShadersAndLayouts(out VertexShader patternVertexShader,
                                                                  out VertexShader noPatternVertexShader,
                                                                  out InputLayout patternInputLayout,
                                                                  out InputLayout noPatternInputLayout)
        {
            // Each layout is validated against the bytecode of the vertex shader it is paired
            // with. The two TEXCOORD entries are told apart by semantic index 0 and 1. Here index
            // 1 is a 32-bit signed integer read from slot 2.
            var noPatternVSB = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.NoPatternVertexShader));
            noPatternInputLayout = new InputLayout(Device, noPatternVSB, new[]
            {
                new InputElement("POSITION", 0, SharpDX.DXGI.Format.R32G32B32_Float, 0, 0),
                new InputElement("TEXCOORD", 0, SharpDX.DXGI.Format.R32G32B32A32_Float, 0, 1),
                new InputElement("TEXCOORD", 1, SharpDX.DXGI.Format.R32_SInt, 0, 2),
            });
            // This vertex shader also serves marker rendering, because the base class pairs it
            // with the marker geometry shader.
            noPatternVertexShader = new VertexShader(Device, noPatternVSB);

            var patternVSB = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.PatternVertexShader));
            // This layout uses four vertex buffer slots, 0 to 3. TEXCOORD1 is an 8-bit signed
            // integer here rather than 32-bit, so the slot 2 data differs from the no-pattern
            // layout.
            patternInputLayout = new InputLayout(Device, patternVSB, new[]
            {
                new InputElement("POSITION", 0, SharpDX.DXGI.Format.R32G32B32_Float, 0, 0),
                new InputElement("TEXCOORD", 0, SharpDX.DXGI.Format.R32G32B32A32_Float, 0, 1),
                new InputElement("TEXCOORD", 1, SharpDX.DXGI.Format.R8_SInt, 0, 2),
                new InputElement("COLOR", 0, SharpDX.DXGI.Format.R32_Float, 0, 3),
            });
            patternVertexShader = new VertexShader(Device, patternVSB);
        }

        /// <summary>
        /// Initializes pattern and no pattern geometry shaders.
        /// </summary>
        /// <param name="patternGeometryShader">Output pattern geometry shader object.</param>
        /// <param name="noPatternGeometryShader">Output no pattern geometry shader object.</param>
        /// <param name="markerGeometryShader">Output marker geometry shader object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeGeometryShaders(out GeometryShader patternGeometryShader, 
                                                          out GeometryShader noPatternGeometryShader,
                                                          out GeometryShader markerGeometryShader)
        {
            // ConfigureForPattern binds the pattern shader, and ConfigureForMarkers binds the
            // marker one. The no-pattern shader is bound only for line widths other than exactly
            // 1.
            var patternGeomShaderBytecode = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.PatternGeometryShader));
            patternGeometryShader = new GeometryShader(Device, patternGeomShaderBytecode);

            var noPatternGeomShaderBytecode = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.NoPatternGeometryShader));
            noPatternGeometryShader = new GeometryShader(Device, noPatternGeomShaderBytecode);

            var markerGeometryhshaderBytecode = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.MarkerGeometryShader));
            markerGeometryShader = new GeometryShader(Device, markerGeometryhshaderBytecode);
        }

        /// <summary>
        /// Initializes standart and OIT pixel shaders for pattern rendering.
        /// </summary>
        /// <param name="pixelShader">Output pixel shader object.</param>
        /// <param name="oitPixelShader">Output OIT pixel shader object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializePatternPixelShaders(out PixelShader pixelShader,
                                                              out PixelShader oitPixelShader)
        {
            // Each Initialize...PixelShaders override must create both outputs. The base class
            // switches between them in EnableOit and DisableOit and disposes both in OnDisposing.
            var patternPShader = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.PatternPixelShader));
            pixelShader = new PixelShader(Device, patternPShader);

            var patternOitPShader = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.PatternOitPixelShader));
            oitPixelShader = new PixelShader(Device, patternOitPShader);
        }

        /// <summary>
        /// Initializes standart and OIT pixel shaders no pattern rendering.
        /// </summary>
        /// <param name="pixelShader">Output pixel shader object.</param>
        /// <param name="oitPixelShader">Output OIT pixel shader object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeNoPatternPixelShaders(out PixelShader pixelShader, 
                                                                out PixelShader oitPixelShader)
        {
            var noPatternPShader = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.NoPatternPixelShader));
            pixelShader = new PixelShader(Device, noPatternPShader);

            var noPatternOitPShader = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.NoPatternOitPixelShader));
            oitPixelShader = new PixelShader(Device, noPatternOitPShader);
        }

        /// <summary>
        /// Initializes standart and OIT pixel shaders for marker rendering.
        /// </summary>
        /// <param name="pixelShader">Output pixel shader object.</param>
        /// <param name="oitPixelShader">Output OIT pixel shader object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeMarkerPixelShaders(out PixelShader pixelShader, 
                                                             out PixelShader oitPixelShader)
        {
            var markerPShader = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.MarkerPixelShader));
            pixelShader = new PixelShader(Device, markerPShader);

            var markerOitPShader = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.MarkerOitPixelShader));
            oitPixelShader = new PixelShader(Device, markerOitPShader);
        }
    }
}
