/*
 * Creates a fixed set of Direct3D 11 rasterizer, sampler, depth-stencil and blend state objects
 * once from the device, then switches the context between them on request. The constructor keeps
 * the context's rasterizer and output-merger stages, builds every state array, and binds the point
 * and linear samplers to pixel-shader slots 0 and 1 a single time. The Set methods cast an enum
 * value straight to an array index, so each enum's numeric values must line up with the order in
 * which the matching Build method fills its array. Dispose releases every state object the class
 * created.
 */
using System;
using TelteRel.Core.DirectX;
using TelteRel.Interface.Data;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;

namespace RenderStates
{
    internal class RenderStateCache : IDisposable
    {
        private readonly RasterizerStage _rasterizerStage;
        private readonly OutputMergerStage _outputMergerStage;
        /// <summary>
        /// Order is set by BuildRasterizerStates: 0 no culling, 1 back-face culling, 2 front-face
        /// culling, all three multisampled; 3 no culling without multisampling.
        /// </summary>
        private readonly RasterizerState[] _rasterizerStates;
        private readonly DepthStencilState[] _depthStencilStates;
        /// <summary>
        /// Slot 0 holds null; assigning null to the output merger's blend state gives the Direct3D
        /// default of blending off, so index 0 means no blending.
        /// </summary>
        private readonly BlendState[] _blendStates;
        private readonly SamplerState[] _samplerStates;

        public RenderStateCache(DirectXCore d3Utilities)
        {
            _rasterizerStage = d3Utilities.Context.Rasterizer;
            _outputMergerStage = d3Utilities.Context.OutputMerger;

            var device = d3Utilities.Device;

            _rasterizerStates = BuildRasterizerStates(device);
            _samplerStates = BuildSamplerStates(device);
            var pixelShaderStage = d3Utilities.Context.PixelShader;
            // Samplers are bound only here; no method of this class binds them again.
            pixelShaderStage.SetSampler(0, _samplerStates[0]);
            pixelShaderStage.SetSampler(1, _samplerStates[1]);

            _depthStencilStates = BuildDepthStencilStates(device);
            _blendStates = BuildBlendStates(device);                
        }

        private RasterizerState[] BuildRasterizerStates(Device d)
        {
            // Shared template: GetRdp overwrites only CullMode and IsMultisampleEnabled on each
            // call and returns a copy, so the four entries differ in those two fields alone.
            var phrd = new RasterizerStateDescription()
            {
                IsAntialiasedLineEnabled = true,
                IsDepthClipEnabled = false,
                IsFrontCounterClockwise = false,
                FillMode = FillMode.Solid
            };


            return new[]
            {
                new RasterizerState(d, GetRdp(CullMode.None, true, ref phrd)),
                new RasterizerState(d, GetRdp(CullMode.Back, true, ref phrd)),
                new RasterizerState(d, GetRdp(CullMode.Front, true, ref phrd)),
                new RasterizerState(d, GetRdp(CullMode.None, false, ref phrd))
            };
        }

        private SamplerState[] BuildSamplerStates(Device d)
        {
            // Point sampling with clamped addressing; the LOD range from Single.MinValue to
            // float.MaxValue keeps every mip level reachable.
            var ssd = new SamplerStateDescription()
            {
                Filter = Filter.MinMagMipPoint,
                AddressU = TextureAddressMode.Clamp,
                AddressV = TextureAddressMode.Clamp,
                AddressW = TextureAddressMode.Clamp,
                BorderColor = new RawColor4(1.0f, 1.0f, 1.0f, 1.0f),
                ComparisonFunction = Comparison.Never,
                MaximumAnisotropy = 1,
                MaximumLod = float.MaxValue,
                MinimumLod = Single.MinValue,
                MipLodBias = 0.0f
            };
            // The description is a struct, so this is a copy and switching its filter to linear
            // leaves ssd as point; index 0 is point, index 1 is linear.
            var linearSsd = ssd;
            linearSsd.Filter = Filter.MinMagMipLinear;
            return new[]
            {
                new SamplerState(d, ssd),
                new SamplerState(d, linearSsd)
            };
        }

        private DepthStencilState[] BuildDepthStencilStates(Device d)
        {

            // Index 0 turns depth off entirely, 1 tests with LessEqual and writes depth, 2 tests
            // with LessEqual but leaves the depth buffer unchanged.
            return new[]
            {
                new DepthStencilState(d, new DepthStencilStateDescription()
                {
                     IsDepthEnabled = false,
                     IsStencilEnabled = false,
                     DepthWriteMask = DepthWriteMask.Zero,
                     DepthComparison = Comparison.Never,
                }),
                new DepthStencilState(d, new DepthStencilStateDescription()
                {
                     IsDepthEnabled = true,
                     IsStencilEnabled = false,
                     DepthWriteMask = DepthWriteMask.All,
                     DepthComparison = Comparison.LessEqual,
                }),
                new DepthStencilState(d, new DepthStencilStateDescription()
                {
                     IsDepthEnabled = true,
                     IsStencilEnabled = false,
                     DepthWriteMask = DepthWriteMask.Zero,
                     DepthComparison = Comparison.LessEqual,
                })
            };
        }

        private BlendState[] BuildBlendStates(Device d)
        {
            var bsa = new BlendStateDescription()
            {
                AlphaToCoverageEnable = false,
                IndependentBlendEnable = false
            };
            // Color becomes src*srcAlpha + dst*(1-srcAlpha): red 1 over red 0 at alpha 0.25 gives
            // 0.25. Alpha becomes srcA*(1-dstA) + dstA: 0.25 over 0.5 gives 0.625. With
            // IndependentBlendEnable false, these settings apply to every bound render target.
            bsa.RenderTarget[0] = new RenderTargetBlendDescription()
            {
                IsBlendEnabled = true,
                SourceBlend = BlendOption.SourceAlpha,
                DestinationBlend = BlendOption.InverseSourceAlpha,
                BlendOperation = BlendOperation.Add,
                SourceAlphaBlend = BlendOption.InverseDestinationAlpha,
                DestinationAlphaBlend = BlendOption.One,
                AlphaBlendOperation = BlendOperation.Add,
                RenderTargetWriteMask = ColorWriteMaskFlags.All
            };

            return new[]
            {
                null,
                new BlendState(d, bsa)
            };
        }

        public void UpdateViewports(PointAndSizeF rect)
        {
            _rasterizerStage.SetViewport(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        public void SetDepthStencilState(DepthStencilType type)
        {
            // An index outside the array throws IndexOutOfRangeException before the output merger
            // is touched, so the current state stays in place.
            _outputMergerStage.SetDepthStencilState(_depthStencilStates[(int)type]);
        }

        public void SetBlendState(BlendStateType type)
        {
            _outputMergerStage.BlendState = _blendStates[(int) type];
        }

        public void SetRasterizerState(RasterizerType type)
        {
            _rasterizerStage.State = _rasterizerStates[(int)type];
        }

        public void Dispose()
        {
            foreach (var demo in _rasterizerStates)
                demo.Dispose();
            foreach (var demo in _depthStencilStates)
                demo.Dispose();
            // The null check is needed because blend slot 0 holds no object.
            foreach (var demo in _blendStates)
                demo?.Dispose();
            foreach (var demo in _samplerStates)
                demo.Dispose();
        }

        /// <summary>
        /// Changes the caller's description through ref and returns it by value, so each returned
        /// description keeps the two fields in effect at that call.
        /// </summary>
        private static RasterizerStateDescription GetRdp(CullMode cullMode, bool isMultisampleEnabled, ref RasterizerStateDescription phrd)
        {
            phrd.CullMode = cullMode;
            phrd.IsMultisampleEnabled = isMultisampleEnabled;

            return phrd;
        }
    }
}
