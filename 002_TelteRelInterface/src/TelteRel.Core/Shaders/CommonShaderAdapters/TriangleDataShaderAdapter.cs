/*
 * Creates the Direct3D 11 vertex and pixel shaders and three input layouts for triangle meshes,
 * and offers draw methods that bind a layout and shader pair, vertex buffers, topology and
 * transform resources before they issue the draw. Positions always go to vertex buffer slot 0 and
 * colours to slot 1, with normals in slot 2 when a method binds them. The direct-colour and
 * picking draws use triangle strips, while the light-on draws use triangle lists with an optional
 * 32-bit index buffer. EnableOit and DisableOit pick the pixel shader that only the light-on paths
 * use, so one of them must run before those draws. The instanced paths read per-instance
 * transforms from vertex-shader resource slots.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using ShaderContainers;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer = SharpDX.Direct3D11.Buffer;
using PixelShader = SharpDX.Direct3D11.PixelShader;
using VertexShader = SharpDX.Direct3D11.VertexShader;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
    public class TriangleDataShaderAdapter : BaseShaderStageAdapter
    {
        private readonly InputLayout _layout2D;
        private readonly InputLayout _layout3D;
        /// <summary>
        /// Positions and normals advance per vertex, while colour advances once per instance, so
        /// slot 1 holds one colour for each instance.
        /// </summary>
        private readonly InputLayout _layout3DInstancing;
        
        private readonly VertexShader _vertexShaderDirectColor;
        private readonly VertexShader _instancingVertexShaderDirectColor;
        private readonly VertexShader _instancingVertexShaderDirectColorPick;
        
        private readonly PixelShader _pixelShaderDirectColor;
        private readonly PixelShader _pixelShaderDirectColorOit;
        private readonly PixelShader _lightOnShaderOit;
        /// <summary>
        /// Light-on pixel shader, pointing at _lightOnShaderOit after EnableOit or at
        /// _pixelShaderDirectColor after DisableOit; it is null before either runs.
        /// </summary>
        private PixelShader _shaderPixelLightOn;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TriangleDataShaderAdapter(DirectXCore renderCore) : base(renderCore)
        {
            // The mesh vertex shader's byte code also serves to create all three input layouts, so
            // each is checked against its input signature.
            var byteCode = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("MeshesShaders");
            
            _vertexShaderDirectColor = new VertexShader(Device, byteCode);
            _pixelShaderDirectColor = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("DirectColorShaderPs"));
            _pixelShaderDirectColorOit = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("DirectColorShaderPsOit"));
            _lightOnShaderOit = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("LightOnPsOit"));
            
            _instancingVertexShaderDirectColor = new VertexShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("InstancingMeshesShaders"));
            _instancingVertexShaderDirectColorPick = new VertexShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("InstancingPick"));
            
            // Elements without an explicit classification use the per-vertex default; each stream
            // starts at offset 0 of its own slot.
            _layout2D = new InputLayout(Device, byteCode, new InputElement[]
            {
                new InputElement("POSITION",0, Format.R32G32_Float,0,0, InputClassification.PerVertexData,0), //position
                new InputElement("COLOR",0, Format.R32G32B32A32_Float,0,1), //color
                new InputElement("NORMAL",0, Format.R32G32B32_Float,0,2), //normal
            });
            
            _layout3D = new InputLayout(Device, byteCode, new InputElement[]
            {
                new InputElement("POSITION",0, Format.R32G32B32_Float,0,0, InputClassification.PerVertexData,0), //position
                new InputElement("COLOR",0, Format.R32G32B32A32_Float,0,1), //color
                new InputElement("NORMAL",0, Format.R32G32B32_Float,0,2), //normal
            });
            
            _layout3DInstancing = new InputLayout(Device, byteCode, new InputElement[]
            {
                new InputElement("POSITION",0, Format.R32G32B32_Float,0,0, InputClassification.PerVertexData,0), // position
                new InputElement("COLOR",0, Format.R32G32B32A32_Float,0,1,InputClassification.PerInstanceData ,1), // color
                new InputElement("NORMAL",0, Format.R32G32B32_Float,0,2), // normal
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EnableOit()
        {
            _shaderPixelLightOn = _lightOnShaderOit;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DisableOit()
        {
            // Without OIT, the light-on paths use the plain direct-colour pixel shader rather than
            // a separate lighting shader.
            _shaderPixelLightOn = _pixelShaderDirectColor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLayout2DAndShadersDirectColor()
        {
            InputAssembler.InputLayout = _layout2D;
            // The direct-colour setups always bind _pixelShaderDirectColor, whatever OIT state was
            // chosen.
            SetShaders(_vertexShaderDirectColor, _pixelShaderDirectColor);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLayout3DAndShadersDirectColor()
        {
            InputAssembler.InputLayout = _layout3D;
            SetShaders(_vertexShaderDirectColor, _pixelShaderDirectColor);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLayoutAndShadersLightOn()
        {
            InputAssembler.InputLayout = _layout3D;
            // The pixel shader follows the OIT state, so EnableOit or DisableOit must have run
            // first.
            SetShaders(_vertexShaderDirectColor,_shaderPixelLightOn);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInstansingShadersAndLayoutLightOn()
        {
            InputAssembler.InputLayout = _layout3DInstancing;
            SetShaders(_instancingVertexShaderDirectColor, null, _shaderPixelLightOn);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetInstancingShadersAndLayoutDirectColor()
        {
            InputAssembler.InputLayout = _layout3DInstancing;
            SetShaders(_instancingVertexShaderDirectColor, null, _pixelShaderDirectColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInstancingShadersAndLayoutDirectColorPicking()
        {
            InputAssembler.InputLayout = _layout3DInstancing;
            // Differs from the direct-colour instancing setup only in its vertex shader; the
            // layout and pixel shader are shared.
            SetShaders(_instancingVertexShaderDirectColorPick, null, _pixelShaderDirectColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawInstancedDirectColor(in VertexBufferBinding positionVbb, in VertexBufferBinding colorVbb, ShaderResourceView customTransforms,
            int countPerInstance, int instancesCount)
        {
            SetInstancingShadersAndLayoutDirectColor();
            
            InputAssembler.SetVertexBuffers(0, positionVbb);
            InputAssembler.SetVertexBuffers(1, colorVbb);
            // In strip topology, each instance of countPerInstance vertices yields
            // countPerInstance minus 2 triangles; for example, 4 vertices make a two-triangle
            // quad.
            InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
            
            // The vertex shader reads per-instance transforms from resource slot 0.
            Context.VertexShader.SetShaderResource(0, customTransforms);
            
            Context.DrawInstanced(countPerInstance, instancesCount, 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawLightOn(in VertexBufferBinding positionVbb, in VertexBufferBinding colorVbb,
            in VertexBufferBinding normalsVbb, Buffer indexBuffer,
            int countPerInstance)
        {
            SetLayoutAndShadersLightOn();
            
            InputAssembler.SetVertexBuffers(0, positionVbb);
            InputAssembler.SetVertexBuffers(1, colorVbb);
            InputAssembler.SetVertexBuffers(2, normalsVbb);
            // The index buffer is bound before the null check, so a null buffer also clears any
            // index buffer that an earlier draw left bound.
            InputAssembler.SetIndexBuffer(indexBuffer, Format.R32_UInt, 0);
            InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            
            // countPerInstance is an index count when an index buffer is given and a vertex count
            // otherwise; in list topology, 6 gives two triangles either way.
            if (!(indexBuffer is null))
            {
                Context.DrawIndexed(countPerInstance, 0, 0);
                return;
            }
            
            Context.Draw(countPerInstance, 0);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawInstancedLightOn(in VertexBufferBinding positionVbb, in VertexBufferBinding colorVbb,
            in VertexBufferBinding normalsVbb, Buffer indexBuffer, ShaderResourceView customTransforms, ShaderResourceView normalsTransforms,
            int countPerInstance, int instancesCount)
        {
            SetInstansingShadersAndLayoutLightOn();
            
            InputAssembler.SetVertexBuffers(0, positionVbb);
            InputAssembler.SetVertexBuffers(1, colorVbb);
            InputAssembler.SetVertexBuffers(2, normalsVbb);
            InputAssembler.SetIndexBuffer(indexBuffer, Format.R32_UInt, 0);
            InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;

            Context.VertexShader.SetShaderResource(0, customTransforms);
            // Normal transforms go to slot 1, apart from the position transforms in slot 0.
            Context.VertexShader.SetShaderResource(1, normalsTransforms);
            
            // Same index-or-vertex rule as DrawLightOn, repeated for instancesCount instances,
            // each taking its colour from the per-instance stream.
            if (!(indexBuffer is null))
            {
                Context.DrawIndexedInstanced(countPerInstance, instancesCount, 0, 0, 0);
                return;
            }
            
            Context.DrawInstanced(countPerInstance, instancesCount, 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawInstancedPicking(in VertexBufferBinding positionVbb, in VertexBufferBinding colorVbb, ShaderResourceView customTransforms,
            int countPerInstance, int instancesCount)
        {
            SetInstancingShadersAndLayoutDirectColorPicking();
            
            InputAssembler.SetVertexBuffers(0, positionVbb);
            InputAssembler.SetVertexBuffers(1, colorVbb);
            InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
            
            Context.VertexShader.SetShaderResource(0, customTransforms);
            
            Context.DrawInstanced(countPerInstance, instancesCount, 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawDirectColor(in VertexBufferBinding positionVbb, in VertexBufferBinding colorVbb, 
            int vertexCount, int startVertex = 0)
        {
            //Set layout and shaders
            InputAssembler.InputLayout = _layout3D;
            // Same layout and shaders as SetLayout3DAndShadersDirectColor; only slots 0 and 1
            // receive buffers here.
            SetShaders(_vertexShaderDirectColor, _pixelShaderDirectColor);
            //Input data
            InputAssembler.SetVertexBuffers(0, positionVbb);
            InputAssembler.SetVertexBuffers(1, colorVbb);
            
            InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
            
            // startVertex skips that many vertices of the bound streams; for example, a
            // startVertex of 10 with a vertexCount of 4 draws vertices 10 to 13 as one strip.
            Context.Draw(vertexCount, startVertex);
        }

        #region IDispose

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            // _shaderPixelLightOn only points at one of the pixel shaders released below, so it
            // has no Dispose call of its own.
            _layout2D.Dispose();
            _layout3D.Dispose();
            _layout3DInstancing.Dispose();
            
            _vertexShaderDirectColor.Dispose();
            _instancingVertexShaderDirectColorPick.Dispose();
            _instancingVertexShaderDirectColor.Dispose();
            
            _pixelShaderDirectColor.Dispose();
            _pixelShaderDirectColorOit.Dispose();
            _lightOnShaderOit.Dispose();
        }
        
        #endregion
    }
}
