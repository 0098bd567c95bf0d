/*
 * Holds the shaders and fixed pipeline states for two steps over the storage in OitBuffers.
 * ResolveOit uploads the node capacity to a pixel constant buffer and sets states that keep the
 * depth test but write no colour or depth. It then clears the storage and binds it for writing.
 * RenderOit reads the node count reached since that clear and skips work when it is zero.
 * Otherwise RenderOit draws three vertices with its own shaders and an alpha blend state while the
 * storage is bound for reading. Multisampling.Off picks the Ms2 shader and the non-multisample
 * rasterizer state, and any other value picks the Ms4 pair.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Interface.UtilityTypes;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using ShaderContainers;
using Transparency.Buffers;

namespace Transparency.Rendering
{
    internal class OitShaderStage : BaseShaderStageAdapter
    {
        /// <summary>
        /// Carries OitConstants to the pixel shader and is filled only in ResolveOit.
        /// </summary>
        private PixelConstantBuffer<OitConstants> _constantBuffer;
        private PixelShader _fastStreamLineQuadDrawMs2;
        private PixelShader _fastStreamLineQuadDrawMs4;
        private VertexShader _fastStreamLineVertexShader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OitShaderStage(DirectXCore owner)
            : base(owner)
        {
            // All shaders and states are created once here; none are rebuilt per frame, and
            // OnDisposing releases each of them.
            InitializeShaders();
            InitializeBlendState();
            InitializeDepthStencilState();
            InitializeRasterizerState();
            _constantBuffer = new PixelConstantBuffer<OitConstants>(owner.Device, 13);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            _constantBuffer.Dispose();
            _fastStreamLineQuadDrawMs2.Dispose();
            _fastStreamLineVertexShader.Dispose();
            _fastStreamLineQuadDrawMs4.Dispose();
            _multiSample2xRasterizerState.Dispose();
            _multiSample4xRasterizerState.Dispose();
            _alphaBlendState.Dispose();
            _copyBlendState.Dispose();
            _depthEnableStencilState.Dispose();
            _depthDisableStencilState.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RenderOit(OitBuffers data, Multisampling multisampling)
        {
            // ReadNodeCount waits on the GPU, so this check costs a sync on each call. A zero
            // count means nothing was stored since the last clear, and the method returns without
            // changing any state.
            if (data.ReadNodeCount() == 0)
                return;

            SetPipeline(multisampling);
            data.BindResources();
            // Three vertices under TriangleStrip topology make one triangle; no vertex or index
            // buffer is set here.
            Context.Draw(3, 0);
            // Frees slots 6 and 7 so the next ClearBuffers can bind the same resources as UAVs.
            data.UnbindShaderResources();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResolveOit(OitBuffers data, Multisampling multisampling)
        {
            // The shader receives the allocated capacity, not the count written, so no readback is
            // needed here.
            OitConstants constantData = new OitConstants()
            {
                PrimitivesCount = data.GetNodeCapacity()
            };
            _constantBuffer.Set(ref constantData);

            SetCopyPipeline(multisampling);
            // Clearing also zeroes the node counter, so the next RenderOit counts only what is
            // written after this call.
            data.ClearBuffers();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EnableOit()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DisableOit()
        {
        }

        private RasterizerState _multiSample2xRasterizerState;
        private RasterizerState _multiSample4xRasterizerState;
        private BlendState _alphaBlendState;
        private BlendState _copyBlendState;
        private DepthStencilState _depthEnableStencilState;
        private DepthStencilState _depthDisableStencilState;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRasterizerState()
        {
            // Used for every mode except Off: it enables multisample and antialiased-line
            // rasterization, turns off culling and turns off depth clipping.
            _multiSample4xRasterizerState = new RasterizerState(Device, new RasterizerStateDescription()
            {
                CullMode = CullMode.None,
                FillMode = FillMode.Solid,
                IsMultisampleEnabled = true,
                IsAntialiasedLineEnabled = true,
                IsDepthClipEnabled = false
            });
            // Used for Multisampling.Off; multisample rasterization is disabled.
            _multiSample2xRasterizerState = new RasterizerState(Device, new RasterizerStateDescription()
            {
                CullMode = CullMode.None,
                FillMode = FillMode.Solid,
                IsMultisampleEnabled = false,
                IsAntialiasedLineEnabled = false,
                IsDepthClipEnabled = false
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeBlendState()
        {
            BlendStateDescription desc = new BlendStateDescription()
            {
                AlphaToCoverageEnable = false,
                IndependentBlendEnable = false
            };

            // A write mask of 0 leaves the render target untouched, so draws made under the copy
            // pipeline change no colour values.
            RenderTargetBlendDescription desc0 = new RenderTargetBlendDescription
            {
                IsBlendEnabled = false,
                SourceBlend = BlendOption.One,
                DestinationBlend = BlendOption.Zero,
                BlendOperation = BlendOperation.Add,
                SourceAlphaBlend = BlendOption.Zero,
                DestinationAlphaBlend = BlendOption.Zero,
                AlphaBlendOperation = BlendOperation.Add,
                RenderTargetWriteMask = 0
            };

            desc.RenderTarget[0] = desc0;

            _copyBlendState = new BlendState(Device, desc);

            desc = new BlendStateDescription()
            {
                AlphaToCoverageEnable = false,
                IndependentBlendEnable = true
            };

            // Colour uses premultiplied over: result = src + dst * (1 - srcAlpha), so src 0.4 with
            // alpha 0.5 over dst 1.0 gives 0.4 + 0.5 = 0.9. Alpha keeps the larger of src alpha
            // and dst alpha times src alpha.
            desc0 = new RenderTargetBlendDescription
            {
                IsBlendEnabled = true,
                SourceBlend = BlendOption.One,
                DestinationBlend = BlendOption.InverseSourceAlpha,
                BlendOperation = BlendOperation.Add,
                SourceAlphaBlend = BlendOption.One,
                DestinationAlphaBlend = BlendOption.SourceAlpha,
                AlphaBlendOperation = BlendOperation.Maximum,
                RenderTargetWriteMask = ColorWriteMaskFlags.All
            };

            desc.RenderTarget[0] = desc0;
            _alphaBlendState = new BlendState(Device, desc);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeDepthStencilState()
        {
            // Fragments behind the stored depth are rejected with LessEqual, while the depth
            // buffer itself is never changed.
            DepthStencilStateDescription desc = new DepthStencilStateDescription()
            {
                IsDepthEnabled = true,
                DepthWriteMask = DepthWriteMask.Zero,
                DepthComparison = Comparison.LessEqual,
                IsStencilEnabled = false,
                StencilReadMask = 0xFF,
                StencilWriteMask = 0xFF
            };
            _depthEnableStencilState = new DepthStencilState(Device, desc);

            // RenderOit's triangle is drawn with no depth test at all.
            desc = new DepthStencilStateDescription()
            {
                IsDepthEnabled = false,
                DepthWriteMask = DepthWriteMask.Zero,
                DepthComparison = Comparison.LessEqual,
                IsStencilEnabled = false,
                StencilReadMask = 0xFF
            };
            _depthDisableStencilState = new DepthStencilState(Device, desc);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeShaders()
        {
            _fastStreamLineQuadDrawMs2 = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(MarkerShaderContainer.OitPixelShader));
            _fastStreamLineQuadDrawMs4 = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(MarkerShaderContainer.OitPixelShaderMs4));
            _fastStreamLineVertexShader = new VertexShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(MarkerShaderContainer.OitVertexShader));
        }

        /// <summary>
        /// Sized explicitly to 16 bytes because Direct3D 11 constant buffers must be a multiple of
        /// 16 bytes; only the first four bytes carry data.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        private struct OitConstants
        {
            [FieldOffset(0)]
            public uint PrimitivesCount;
        }

        /// <summary>
        /// Sets shaders, topology and all three output states on each call, since the copy pipeline
        /// leaves different blend and depth states bound.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPipeline(Multisampling l)
        {
            SetShaders(_fastStreamLineVertexShader, null,
                l == Multisampling.Off ? _fastStreamLineQuadDrawMs2 : _fastStreamLineQuadDrawMs4);
            Context.OutputMerger.BlendState = _alphaBlendState;
            Context.OutputMerger.DepthStencilState = _depthDisableStencilState;
            Context.Rasterizer.State = l != Multisampling.Off
                ? _multiSample4xRasterizerState
                : _multiSample2xRasterizerState;
            Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
        }

        /// <summary>
        /// Leaves shaders and topology as they are; only the blend, depth and rasterizer states
        /// change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCopyPipeline(Multisampling l)
        {
            Context.OutputMerger.BlendState = _copyBlendState;
            Context.OutputMerger.DepthStencilState = _depthEnableStencilState;
            Context.Rasterizer.State = l != Multisampling.Off
                ? _multiSample4xRasterizerState
                : _multiSample2xRasterizerState;
        }
    }
}
