using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace TelteRel.Volumes.Shaders
{
    public class VolumeShaderAdapter : BaseShaderStageAdapter
    {
        private const int VolumeParamsSlot = 6;
        private const int VolumeDataTextureSlot = 8;
        private const int TransferFunctionTextureSlot = 9;
        private const int BackTextureSlot = 10;
        private const int DepthTextureSlot = 11;
        private const int VolumeSamplerSlot = 4;

        private readonly InputLayout layout;
        private readonly VertexShader vertexShader;
        private readonly PixelShader backTexShader;
        private readonly PixelShader rayCastingPickingShader;
        private readonly PixelShader isoRayCastingOpaqueShader;
        private readonly PixelShader isoRayCastingPickingShader;
        private readonly PixelShader isoRayCastingOpaquePickingShader;
        private readonly PixelShader[] translucentShaders;
        private readonly PixelShader[] translucentOitShaders;
        private readonly RasterizerState cullFrontRasterizer;
        private readonly RasterizerState cullBackRasterizer;
        private readonly SamplerState volumeSampler;
        private readonly PixelConstantBuffer<VolumeParams> volumeParamsBuffer;
        private PixelShader[] currentTranslucentShaders;

        internal VolumeShaderAdapter(DirectXCore renderCore)
            : base(renderCore)
        {
            var vertexByteCode = VolumeShaderContainer.GetShaderByteCode(VolumeShaderContainer.VolumeVs);
            vertexShader = new VertexShader(Device, vertexByteCode);
            layout = new InputLayout(Device, vertexByteCode, new[]
            {
                new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0),
                new InputElement("TEXCOORD", 0, Format.R32G32B32_Float, 0, 1)
            });

            backTexShader = CreatePixelShader(VolumeShaderContainer.BackTexPs);
            rayCastingPickingShader = CreatePixelShader(VolumeShaderContainer.RayCastingPickingPs);
            isoRayCastingOpaqueShader = CreatePixelShader(VolumeShaderContainer.IsoRayCastingOpaquePs);
            isoRayCastingPickingShader = CreatePixelShader(VolumeShaderContainer.IsoRayCastingPickingPs);
            isoRayCastingOpaquePickingShader = CreatePixelShader(VolumeShaderContainer.IsoRayCastingOpaquePickingPs);

            var translucentNames = new[]
            {
                VolumeShaderContainer.RayCastingPs,
                VolumeShaderContainer.ShadedRayCastingPs,
                VolumeShaderContainer.MaxIPRayCastingPs,
                VolumeShaderContainer.MinIPRayCastingPs,
                VolumeShaderContainer.AverageIPRayCastingPs,
                VolumeShaderContainer.IsoRayCastingPs,
                VolumeShaderContainer.SectionPs
            };
            translucentShaders = new PixelShader[translucentNames.Length];
            translucentOitShaders = new PixelShader[translucentNames.Length];
            for (int i = 0; i < translucentNames.Length; i++)
            {
                translucentShaders[i] = CreatePixelShader(translucentNames[i]);
                translucentOitShaders[i] = CreatePixelShader(translucentNames[i] + VolumeShaderContainer.OitSuffix);
            }
            currentTranslucentShaders = translucentShaders;

            cullFrontRasterizer = CreateRasterizer(CullMode.Front);
            cullBackRasterizer = CreateRasterizer(CullMode.Back);
            volumeSampler = new SamplerState(Device, new SamplerStateDescription
            {
                Filter = Filter.MinMagMipLinear,
                AddressU = TextureAddressMode.Clamp,
                AddressV = TextureAddressMode.Clamp,
                AddressW = TextureAddressMode.Clamp,
                ComparisonFunction = Comparison.Never,
                MaximumLod = float.MaxValue
            });
            volumeParamsBuffer = new PixelConstantBuffer<VolumeParams>(Device, VolumeParamsSlot);
        }

        public override void EnableOit()
        {
            currentTranslucentShaders = translucentOitShaders;
        }

        public override void DisableOit()
        {
            currentTranslucentShaders = translucentShaders;
        }

        public void SetVolumeParams(ref VolumeParams volumeParams)
        {
            volumeParamsBuffer.Set(ref volumeParams);
        }

        public void SetVolumeDataTextureSrv(ShaderResourceView srv)
        {
            PixelShaderStage.SetShaderResource(VolumeDataTextureSlot, srv);
            PixelShaderStage.SetSampler(VolumeSamplerSlot, volumeSampler);
        }

        public void SetVolumeTransferFunction1DTextureSrv(ShaderResourceView srv)
        {
            PixelShaderStage.SetShaderResource(TransferFunctionTextureSlot, srv);
        }

        public void SetBackTexture(ShaderResourceView srv)
        {
            PixelShaderStage.SetShaderResource(BackTextureSlot, srv);
        }

        public void SetDepthTextureSrv(ShaderResourceView srv)
        {
            PixelShaderStage.SetShaderResource(DepthTextureSlot, srv);
        }

        public void SetCullFrontRasterizer()
        {
            Context.Rasterizer.State = cullFrontRasterizer;
        }

        public void SetCullBackRasterizer()
        {
            Context.Rasterizer.State = cullBackRasterizer;
        }

        public void SetBackTexShadersAndLayout()
        {
            SetLayoutAndShaders(backTexShader);
        }

        public void SetRayCastingShadersAndLayout()
        {
            SetLayoutAndShaders(currentTranslucentShaders[0]);
        }

        public void SetRayCastingPickingShadersAndLayout()
        {
            SetLayoutAndShaders(rayCastingPickingShader);
        }

        public void SetShadedRayCastingShadersAndLayout()
        {
            SetLayoutAndShaders(currentTranslucentShaders[1]);
        }

        public void SetMaxIPRayCastingShadersAndLayout()
        {
            SetLayoutAndShaders(currentTranslucentShaders[2]);
        }

        public void SetMinIPRayCastingShadersAndLayout()
        {
            SetLayoutAndShaders(currentTranslucentShaders[3]);
        }

        public void SetAverageIPRayCastingShadersAndLayout()
        {
            SetLayoutAndShaders(currentTranslucentShaders[4]);
        }

        public void SetIsoRayCastingShadersAndLayout(bool isOpaque)
        {
            SetLayoutAndShaders(isOpaque ? isoRayCastingOpaqueShader : currentTranslucentShaders[5]);
        }

        public void SetIsoRayCastingPickingShadersAndLayout(bool isOpaque)
        {
            SetLayoutAndShaders(isOpaque ? isoRayCastingOpaquePickingShader : isoRayCastingPickingShader);
        }

        public void SetSectionShadersAndLayout()
        {
            SetLayoutAndShaders(currentTranslucentShaders[6]);
        }

        protected override void OnDisposing()
        {
            layout.Dispose();
            vertexShader.Dispose();
            backTexShader.Dispose();
            rayCastingPickingShader.Dispose();
            isoRayCastingOpaqueShader.Dispose();
            isoRayCastingPickingShader.Dispose();
            isoRayCastingOpaquePickingShader.Dispose();
            for (int i = 0; i < translucentShaders.Length; i++)
            {
                translucentShaders[i].Dispose();
                translucentOitShaders[i].Dispose();
            }
            cullFrontRasterizer.Dispose();
            cullBackRasterizer.Dispose();
            volumeSampler.Dispose();
            volumeParamsBuffer.Dispose();
        }

        private void SetLayoutAndShaders(PixelShader pixelShader)
        {
            InputAssembler.InputLayout = layout;
            SetShaders(vertexShader, pixelShader);
        }

        private PixelShader CreatePixelShader(string name)
        {
            return new PixelShader(Device, VolumeShaderContainer.GetShaderByteCode(name));
        }

        private RasterizerState CreateRasterizer(CullMode cullMode)
        {
            return new RasterizerState(Device, new RasterizerStateDescription
            {
                FillMode = FillMode.Solid,
                CullMode = cullMode,
                IsDepthClipEnabled = true,
                IsMultisampleEnabled = true
            });
        }
    }
}
