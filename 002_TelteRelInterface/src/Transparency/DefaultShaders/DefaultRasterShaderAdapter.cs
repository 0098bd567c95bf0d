/*
 * Gives the raster adapter base its pixel shaders: for the default path and the bump path, a plain
 * and an Ms4 variant are each built on the owner's device from bytecode that MarkerShaderContainer
 * supplies.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using SharpDX.Direct3D11;
using ShaderContainers;

namespace Transparency.DefaultShaders
{
    internal class DefaultRasterShaderAdapter : RasterShaderAdapterBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultRasterShaderAdapter(DirectXCore owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The first out value gets the plain bytecode and the second the Ms4 variant, the same
        /// pattern InitializeBumpPixelShaders follows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeDefaultPixelShaders(out PixelShader defaultPixelShader,
            out PixelShader multiSample4XPixelShader)
        {
            defaultPixelShader = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(MarkerShaderContainer.DefaultPixelShader));
            multiSample4XPixelShader = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(MarkerShaderContainer.DefaultPixelShaderMs4));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeBumpPixelShaders(out PixelShader defaultPixelShader,
            out PixelShader multiSample4XPixelShader)
        {
            defaultPixelShader = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(MarkerShaderContainer.BumpPixelShader));
            multiSample4XPixelShader = new PixelShader(Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(MarkerShaderContainer.BumpPixelShaderMs4));
        }
    }
}
