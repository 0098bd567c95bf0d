/*
 * Builds the Direct3D 11 shaders, input layouts and constant buffers for drawing lines from
 * compiled byte code, and binds them to the device context before each line draw. The draw methods
 * set the input layout and a line-list or line-strip topology, choose shaders through a thickness
 * check, bind point positions to vertex buffer slot 0 and colours to slot 1, then issue the draw.
 * A thickness of exactly 1 binds no geometry shader. Any other thickness is written into a
 * geometry-stage constant buffer and the line geometry shader is added. EnableOit and DisableOit
 * swap the pixel shader that every path shares, so one of them must run before the first draw. A
 * second namespace holds the 48-byte constant layout that DrawFixedStepLine fills from a
 * fixed-step line's origin and axis units.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using ShaderContainers;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using StepLineBounds;
using VertexShader = SharpDX.Direct3D11.VertexShader;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
    public class LineShaderAdapter : BaseShaderStageAdapter
    {
        private readonly VertexShader _vertexShader;
        private readonly VertexShader _vertexShaderPositionOnly;
        private readonly VertexShader _vertexShaderRenderLinePos2;
        private readonly VertexShader _instancingPos2RenderLine;

        private readonly GeometryShader _geometryShader;
        private readonly GeometryShader _geometryShaderPos2RenderLine;
        
        private readonly PixelShader _pixelShaderStandard;
        private readonly PixelShader _pixelShaderOit;
        /// <summary>
        /// Active pixel shader, pointing at _pixelShaderStandard after DisableOit or at
        /// _pixelShaderOit after EnableOit; it is null until one of them has run, and every shader
        /// setup in this class passes it on.
        /// </summary>
        private PixelShader _pixelShader;
        
        /// <summary>
        /// Holds the LineParams thickness for the geometry shaders; SetShadersInternal,
        /// ApplyThickLineShaders and DrawFixedStepLine each write it before they bind a geometry
        /// shader.
        /// </summary>
        private readonly GeometryConstantBuffer<LineParams> _constLineParams;
        /// <summary>
        /// Vertex-stage constant buffer that DrawFixedStepLine fills with a FixedStepLineVertex,
        /// giving the position-only vertex shader the line's origin and axis units.
        /// </summary>
        private readonly VertexConstantBuffer<FixedStepLineVertex> _constLine;

        /// <summary>
        /// Reads a single 32-bit float per vertex from slot 0, with a four-float colour from slot
        /// 1; only DrawFixedStepLine binds it.
        /// </summary>
        private readonly InputLayout _layoutF4LinePos3Color4;
        public readonly InputLayout Pos3Color4Layout;
        public readonly InputLayout Pos2Color4Layout;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal LineShaderAdapter(DirectXCore renderCore) : base(renderCore)
        {
            // All three input layouts below are created against this byte code, so each is checked
            // against this vertex shader's input signature.
            var byteCode = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("RenderLinePos3Color4Vs");
            _vertexShader = new VertexShader(Device, byteCode);
            
            var vsByteCode = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("RenderLinePos3Color4VsPositionOnly");
            _vertexShaderPositionOnly = new VertexShader(Device, vsByteCode);
            
            _vertexShaderRenderLinePos2 = new VertexShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("RenderLinePos2Color4Vs"));
            _instancingPos2RenderLine = new VertexShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("InstancingPos2Color4Vs"));
            
            _geometryShader = new GeometryShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("RenderLineGs"));
            _geometryShaderPos2RenderLine = new GeometryShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("RenderLinePos2Color4Gs"));
            
            _pixelShaderStandard = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("RenderLinePos3Color4Ps"));
            _pixelShaderOit = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("RenderLinePos3Color4PsOit"));
            
            //Input layout
            _layoutF4LinePos3Color4 = new InputLayout(Device, byteCode, new []
            {
                new InputElement("POSITION", 0, Format.R32_Float, 0, 0, InputClassification.PerVertexData, 0), // position
                new InputElement("COLOR", 0, Format.R32G32B32A32_Float, 0, 1, InputClassification.PerVertexData, 0), // color
            });

            // Three position floats come from slot 0 and four colour floats from slot 1, each
            // stream starting at offset 0 of its own buffer; DrawLine binds this layout.
            Pos3Color4Layout = new InputLayout(Device, byteCode, new[]
            {
                new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0, InputClassification.PerVertexData, 0), // position
                new InputElement("COLOR", 0, Format.R32G32B32A32_Float, 0, 1, InputClassification.PerVertexData, 0), // color
            });
            
            // Same as Pos3Color4Layout but with two-float positions; DrawLine2D and
            // DrawInstancedLine2D bind it.
            Pos2Color4Layout = new InputLayout(Device, byteCode, new[]
            {
                new InputElement("POSITION", 0, Format.R32G32_Float, 0, 0, InputClassification.PerVertexData, 0), // position
                new InputElement("COLOR", 0, Format.R32G32B32A32_Float, 0, 1, InputClassification.PerVertexData, 0), // color
            });
            
            _constLine = new VertexConstantBuffer<FixedStepLineVertex>(Device, 13);
            _constLineParams = new GeometryConstantBuffer<LineParams>(Device, 12);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EnableOit()
        {
            _pixelShader = _pixelShaderOit;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DisableOit()
        {
            _pixelShader = _pixelShaderStandard;
        }

        #region IDispose

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            // _pixelShader only points at one of the two pixel shaders released here, so it has no
            // Dispose call of its own.
            _vertexShader.Dispose();
            _vertexShaderPositionOnly.Dispose();
            _vertexShaderRenderLinePos2.Dispose();
            _instancingPos2RenderLine.Dispose();
            
            _geometryShader.Dispose();
            _geometryShaderPos2RenderLine.Dispose();
            
            _pixelShaderStandard.Dispose();
            _pixelShaderOit.Dispose();
            
            _layoutF4LinePos3Color4.Dispose();
            Pos3Color4Layout.Dispose();
            Pos2Color4Layout.Dispose();
            
            _constLine.Dispose();
            _constLineParams.Dispose();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetShaders(float thickness)
        {
            // Uses the 3D position-colour vertex shader and adds the geometry shader only when
            // thickness is not exactly 1.
            SetShadersInternal(thickness, _vertexShader);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawLine(in VertexBufferBinding pointsVbb, in VertexBufferBinding colorVbb, float thickness, int vertexCount, bool isStrip = false)
        {
            // Differs from DrawLine2D only in the layout, which reads three-float positions.
            SetDataInternal(Pos3Color4Layout, pointsVbb, colorVbb, thickness, vertexCount, isStrip);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDataInternal(InputLayout layout, in VertexBufferBinding pointsVbb, in VertexBufferBinding colorVbb,
            float thickness, int vertexCount, bool isStrip = false)
        {
            InputAssembler.InputLayout = layout;
            // With isStrip, n vertices give n-1 connected segments; otherwise each consecutive
            // pair forms its own segment, so 6 vertices give 5 segments as a strip or 3 as a list.
            InputAssembler.PrimitiveTopology = isStrip ? PrimitiveTopology.LineStrip : PrimitiveTopology.LineList;
            
            // Shader choice runs through SetShaders, so this path binds _vertexShader and, for
            // thick lines, writes the thickness constant before the buffers are set.
            SetShaders(thickness);
            
            // Slot numbers match the InputSlot of the layout elements: positions in slot 0,
            // colours in slot 1.
            InputAssembler.SetVertexBuffers(0, pointsVbb);
            InputAssembler.SetVertexBuffers(1, colorVbb);
            
            // vertexCount counts vertices, not segments, and drawing starts at vertex 0 of the
            // bound buffers.
            Context.Draw(vertexCount, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetInstancedLineThickness(float thickness)
        {
            // Same thickness rule as SetShaders, but with the instancing vertex shader.
            SetShadersInternal(thickness, _instancingPos2RenderLine);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawLine2D(in VertexBufferBinding pointsVbb, in VertexBufferBinding colorVbb, float thickness, int vertexCount, bool isStrip = false)
        {
            SetDataInternal(Pos2Color4Layout, pointsVbb, colorVbb, thickness, vertexCount, isStrip);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawInstancedLine2D(in VertexBufferBinding pointsVbb, in VertexBufferBinding colorVbb, ShaderResourceView transforms, 
            float thickness, int vertexCount, int instancesCount, bool isStrip = false)
        {
            InputAssembler.InputLayout = Pos2Color4Layout;
            InputAssembler.PrimitiveTopology = isStrip ? PrimitiveTopology.LineStrip : PrimitiveTopology.LineList;
            
            SetInstancedLineThickness(thickness);
            
            // The vertex shader reads per-instance transforms from resource slot 0; each of the
            // instancesCount instances replays the same vertexCount vertices.
            Context.VertexShader.SetShaderResource(0, transforms);
            
            InputAssembler.SetVertexBuffers(0, pointsVbb);
            InputAssembler.SetVertexBuffers(1, colorVbb);
            
            Context.DrawInstanced(vertexCount, instancesCount, 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ApplyThickLineShaders(float thickness)
        {
            var constLineParams = new LineParams(thickness);
            
            _constLineParams.Set(ref constLineParams);
            
            // Unlike SetShadersInternal, this always binds the 2D geometry shader, even for a
            // thickness of 1, and pairs it with the instancing vertex shader.
            SetShaders(_instancingPos2RenderLine, _geometryShaderPos2RenderLine, _pixelShader);    
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetShadersInternal(float thickness, VertexShader vs)
        {
            //No thickness? Skip geometry processing
            if (thickness.Equals(1f))
            {
                // The float comparison is exact: only 1f itself takes this branch, so a thickness
                // such as 1.0000001f still goes through the geometry shader.
                SetShaders(vs, null, _pixelShader);
            }
            else
            {
                var constLineParams = new LineParams(thickness);
                
                // The constant is written before the geometry shader is bound; for example, a
                // thickness of 3 stores LineParams(3) for RenderLineGs to read.
                _constLineParams.Set(ref constLineParams);
                
                SetShaders(vs, _geometryShader, _pixelShader);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawFixedStepLine(BaseFixedStepLine line, float thickness)
        {
            // Same thickness rule as SetShadersInternal, but with the position-only vertex shader,
            // which takes its origin and axes from _constLine.
            if (thickness.Equals(1f))
            {
                SetShaders(_vertexShaderPositionOnly, null, _pixelShader);
            }
            else
            {
                var constLineParams = new LineParams(thickness);

                _constLineParams.Set(ref constLineParams);
                
                SetShaders(_vertexShaderPositionOnly, _geometryShader, _pixelShader);
            }
            
            // Sets only the shaders, layout, topology and per-line constants; binding vertex
            // buffers and issuing the draw call are left to the caller.
            var constBuffer = new FixedStepLineVertex(line);
            Context.InputAssembler.InputLayout = _layoutF4LinePos3Color4;
            Context.InputAssembler.PrimitiveTopology = line.Strip ? PrimitiveTopology.LineStrip : PrimitiveTopology.LineList;
            
            _constLine.Set(ref constBuffer);
        }
    }
}

namespace StepLineBounds
{
    /// <summary>
    /// The explicit 48-byte layout puts each vector at the start of its own 16-byte register,
    /// matching constant-buffer packing, where a three-float vector cannot straddle a register
    /// boundary; 48 is also a multiple of 16, as Direct3D 11 constant buffers require.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 48)]
    readonly struct FixedStepLineVertex
    {
        [FieldOffset(00)] private readonly Vector3F Origin;
        [FieldOffset(16)] private readonly Vector3F Argument;
        [FieldOffset(32)] private readonly Vector3F Value;
 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixedStepLineVertex(BaseFixedStepLine seriesProps)
        {
            // Origin, argument-axis unit and value-axis unit fill the three registers in that
            // order.
            Origin = seriesProps.GetOrigin();
            Argument = seriesProps.GetArgumentAxisUnit();
            Value = seriesProps.GetValueAxisUnit();
        }
    }
}
