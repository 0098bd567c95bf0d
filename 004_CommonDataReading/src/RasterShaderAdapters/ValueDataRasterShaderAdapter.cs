/*
 * Gives RasterShaderAdapterBase two pairs of pixel shaders through out parameters, each loaded by
 * path from ValueDataShaders. The default pair holds linear and logarithmic shaders, the bump pair
 * power and bump power shaders; the base class decides when each pair is requested and used.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using SharpDX.Direct3D11;
using TelteRel.ValueData.Shaders;

namespace RasterShaderAdapters
{
    internal class RasterShaderAdapter : RasterShaderAdapterBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RasterShaderAdapter(DirectXCore directXCore) : base(directXCore)
        {
        }

        /// <summary>
        /// The first out value gets the linear shader and the second the logarithmic one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeDefaultPixelShaders(out PixelShader pixelShader, out PixelShader marker)
        {
            pixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/AxeShaders/AxeLinearAnalyzer.hlsl"));
            marker = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/AxeShaders/AxeLogarithmicAnalyzer.hlsl"));
        }

        /// <summary>
        /// Same order as above: power shader first, bump power shader second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeBumpPixelShaders(out PixelShader pixelShader, out PixelShader marker)
        {
            pixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/AxeShaders/AxePowerAnalyzer.hlsl"));
            marker = new PixelShader(Device, ValueDataShaders.GetShaderByteCode(@"ValueData/AxeShaders/AxeBumpPowerAnalyzer.hlsl"));
        }
    }
}
