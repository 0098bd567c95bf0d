/*
 * Loads one vertex shader, an input layout and two pixel shaders for stage lines, and binds them
 * to the pipeline when Set is called. EnableOit and DisableOit bind nothing themselves: they only
 * choose which of the two pixel shaders the next Set call passes on. _currentPixelShader stays
 * null until one of them runs, and Set passes it along as it is.
 */
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using SharpDX.Direct3D11;
using TelteRel.ValueData.Shaders;
using System.Runtime.CompilerServices;
using SharpDX.DXGI;

namespace OitShaderStages
{
    internal class OitShaderStage : BaseShaderStageAdapter
    {
        private readonly VertexShader _vertexShader;
        private readonly InputLayout _inputLayout;

        private readonly PixelShader _defaultPixelShader;
        private readonly PixelShader _marker;

        /// <summary>
        /// Holds a reference to _defaultPixelShader or _marker, never an object of its own, so
        /// OnDisposing does not dispose it separately.
        /// </summary>
        private PixelShader _currentPixelShader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OitShaderStage(DirectXCore directXCore) : base(directXCore)
        {
            // The same byte code builds both the vertex shader and the input layout, because the
            // layout is checked against that shader's input signature.
            var vertexShaderByteCode = ValueDataShaders.GetShaderByteCode(@"ValueData/ValueDataStage/StageLinesVertexShader.hlsl");
            _vertexShader = new VertexShader(Device, vertexShaderByteCode);
            _defaultPixelShader = new PixelShader(Device, ValueDataShaders.GetShaderByteCode("ValueData/ValueDataStage/StageLinesDefaultPixelShader.hlsl"));
            _marker = new PixelShader(Device, ValueDataShaders.GetShaderByteCode("ValueData/ValueDataStage/StageLinesOitPixelShader.hlsl"));
            // Each element is read at offset 0 from its own vertex buffer slot, 0 through 3, and
            // the two attrColor entries differ only by semantic index 0 and 1.
            _inputLayout = new InputLayout(Device, vertexShaderByteCode, new InputElement[]
            {
                new InputElement("attrPosition",         0, Format.R32G32B32_Float, 0, 0),
                new InputElement("attrColor",            0, Format.R32_Float, 0, 1),
                new InputElement("attrColor",            1, Format.R8_SInt, 0, 2),
                new InputElement("attrVertexMask",       0, Format.R32G32B32_Float, 0, 3),
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set()
        {
            // Takes effect only after EnableOit or DisableOit has chosen a pixel shader.
            SetShaders(_vertexShader, null, _currentPixelShader);
            InputAssembler.InputLayout = _inputLayout;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            _vertexShader.Dispose();
            _defaultPixelShader.Dispose();

            _marker.Dispose();
            _inputLayout.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EnableOit()
        {
            // Switches to the OIT pixel shader for later Set calls.
            _currentPixelShader = _marker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DisableOit()
        {
            _currentPixelShader = _defaultPixelShader;
        }
    }
}
