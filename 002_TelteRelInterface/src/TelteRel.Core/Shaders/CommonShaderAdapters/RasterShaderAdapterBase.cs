using System.Runtime.CompilerServices;
using SharpDX;
using SharpDX.Direct3D11;
using TelteRel.Interface.Data;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using ShaderContainers;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
    /// <summary>
    /// Abstract base class, that defines data members used for manipulating raster characteristics of a chart visual object.
    /// </summary>
    public abstract class RasterShaderAdapterBase : BaseShaderStageAdapter
    {
        #region Constant buffers
        /// <summary>
        /// Vertex and Pixel shader constant buffer.
        /// </summary> 
        private readonly Core.Shaders.BaseTypes.VertexPixelShadersConstantBuffer<RasterConstantData> 
                                                                                _constantBuffer;
        #endregion
        #region Shaders
        /// <summary>
        /// Standart pixel shader.
        /// </summary>
        private readonly PixelShader _pixelShader;

        /// <summary>
        /// OIT pixel shader.
        /// </summary>
        private readonly PixelShader _oitPixelShader;

        /// <summary>
        /// Standart pixel shader with bump mapping.
        /// </summary>
        private readonly PixelShader _bumpPixelShader;

        /// <summary>
        /// OIT pixel shader with bump mapping.
        /// </summary>
        private readonly PixelShader _oitBumpPixelShader;
        #endregion
        #region Layouts
        /// <summary>
        /// Layout for texture mapping.
        /// </summary>
        private readonly InputLayout _textureInputLayout;

        /// <summary>
        /// Layout for texture mapping with bump mapping enabled.
        /// </summary>
        private readonly InputLayout _bumpInputLayout;
        #endregion
        #region Vertex shaders
        /// <summary>
        /// Vertex shader that passes coordinates for the texture mapping.
        /// </summary>
        private readonly VertexShader _quad3DTextureVertexShader;

        /// <summary>
        /// Vertex shader that passes coordinates and color for 3D bump mapping.
        /// </summary>   
        private readonly VertexShader _quad3DBumpVertexShader;
        #endregion
        #region Current pixel shader (used to switch OIT on and off)
        /// <summary>
        /// Currently set pixel shader.
        /// </summary>
        private PixelShader _currentPixelShader;

        /// <summary>
        /// Currently set pixel shader for bump mapping.
        /// </summary>
        private PixelShader _currentBumpPixelShader;
        #endregion

        #region Abstract methods
        /// <summary>
        /// Initializes standart and OIT pixel shaders.
        /// </summary>
        /// <param name="pixelShader">Pixel shader object.</param>
        /// <param name="oitPixelShader">OIT pixel shader object.</param>
        protected abstract void InitializeDefaultPixelShaders(out PixelShader pixelShader,
                                                              out PixelShader oitPixelShader);

        /// <summary>
        /// Initializes standart and OIT pixel shaders for bump mapping.
        /// </summary>
        /// <param name="pixelShader">Pixel shader object.</param>
        /// <param name="oitPixelShader">OIT pixel shader object.</param>
        protected abstract void InitializeBumpPixelShaders(out PixelShader pixelShader,
                                                           out PixelShader oitPixelShader);
        #endregion

        /// <summary>
        /// Default ctor.
        /// </summary>
        /// <param name="renderCore">DirectX core to use</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected RasterShaderAdapterBase(DirectXCore renderCore) : base(renderCore)
        {
            #region Get shaders via containers
            // nameof yields the enum member's name as a string, so renaming a ShadersCsoFilename
            // member changes the key looked up in the container.
            var textureVSS = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.Quad3DVertexTextureShader));
            _quad3DTextureVertexShader = new VertexShader(Device, textureVSS);
            // Direct3D checks this layout against the input signature in the same bytecode, so the
            // semantics and formats must match the vertex shader's inputs or creation fails.
            // Position comes from vertex buffer slot 0 and the two-float COLOR attribute from slot
            // 1.
            _textureInputLayout = new InputLayout(Device, textureVSS, new[]
            {
                new InputElement("POSITION", 0, SharpDX.DXGI.Format.R32G32B32_Float, 0, 0),
                new InputElement("COLOR", 0, SharpDX.DXGI.Format.R32G32_Float, 0, 1),
            });

            var bumpVSS = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(nameof(ShadersCsoFilename.Quad3DVertexBumpMappingShader));
            _quad3DBumpVertexShader = new VertexShader(Device, bumpVSS);
            // Slots 0 and 1 match the texture layout. NORMAL, TANGENT and BINORMAL are interleaved
            // in slot 2 at byte offsets 0, 12 and 24, each three 4-byte floats, which gives a
            // 36-byte stride for that buffer.
            _bumpInputLayout = new InputLayout(Device, bumpVSS, new[]
            {
                new InputElement("POSITION", 0, SharpDX.DXGI.Format.R32G32B32_Float, 0, 0),
                new InputElement("COLOR", 0, SharpDX.DXGI.Format.R32G32_Float, 0, 1),
                new InputElement("NORMAL", 0, SharpDX.DXGI.Format.R32G32B32_Float, 0, 2),
                new InputElement("TANGENT", 0, SharpDX.DXGI.Format.R32G32B32_Float, 12, 2),
                new InputElement("BINORMAL", 0, SharpDX.DXGI.Format.R32G32B32_Float, 24, 2)
            });
            #endregion
            
            // Shared by the vertex and pixel stages; SetConstantBufferParameters writes it for
            // both the texture pass and the bump pass.
            _constantBuffer = new VertexPixelShadersConstantBuffer<RasterConstantData>(Device, 11);

            #region Initialize shaders via virtual methods
            // These abstract calls run from the base constructor, before any derived constructor
            // body, so overrides may use only Device and base members, not fields the derived
            // class sets itself. The out arguments assign readonly fields, which C# allows only
            // inside a constructor.
            InitializeDefaultPixelShaders(out _pixelShader, out _oitPixelShader);
            InitializeBumpPixelShaders(out _bumpPixelShader, out _oitBumpPixelShader);        
            #endregion
        }

        #region Public methods
        /// <summary>
        /// Called from the renderer, switches OIT pixel shaders on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EnableOit()
        {
            // Only swaps references. Shaders that are already bound keep running until the next
            // Set...Settings call. Until EnableOit or DisableOit has run once, both current
            // shaders are null.
            _currentPixelShader = _oitPixelShader;
            _currentBumpPixelShader = _oitBumpPixelShader;
        }

        /// <summary>
        /// Called from the renderer, switches OIT pixel shaders off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DisableOit()
        {
            // Restores the standard pair. The constructor leaves the current shaders unset, so
            // this or EnableOit has to run before the first Set...Settings call.
            _currentPixelShader = _pixelShader;
            _currentBumpPixelShader = _bumpPixelShader;
        }
        #endregion
        #region Shader preparation methods
        /// <summary>
        /// Initializes shader state with using texture mapping.
        /// Overloaded version.
        /// </summary>
        /// <param name="textureData">Reference to a <see cref="RasterConstantData"/> structure.</param>
        /// <param name="textureSrv">The Shader resource view for the texture.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetShadersLayoutSettingsTexture(ref RasterConstantData textureData, 
                                                    ShaderResourceView textureSrv)
        {
            // Constants and the texture in pixel slot 2 are bound first. The pixel shader chosen
            // below depends on the most recent EnableOit or DisableOit call.
            SetConstantBufferParameters(ref textureData, textureSrv);

            //Set geometry layout 
            InputAssembler.InputLayout = _textureInputLayout;

            // Set Shaders
            SetShaders(_quad3DTextureVertexShader, null, _currentPixelShader);
        }

        /// <summary>
        /// Initializes shader state with using 3D bump mapping.
        /// Overloaded version.
        /// </summary>
        /// <param name="textureData">Reference to a <see cref="RasterConstantData"/> structure.</param>
        /// <param name="textureSrv">The Shader resource view for the texture.</param>
        /// <param name="bumpSrv">The Shader resource view for the bump map.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBumpShadersLayoutSettingsTexture(ref RasterConstantData textureData,
                                                        ShaderResourceView textureSrv,
                                                        ShaderResourceView bumpSrv)
        {
            // This binds the constants and the texture at slot 2. The bump map then goes to slot
            // 3, so the bump pixel shader gets both.
            SetConstantBufferParameters(ref textureData, textureSrv);

            // Set bump map 
            PixelShaderStage.SetShaderResource(3, bumpSrv);

            InputAssembler.InputLayout = _bumpInputLayout;
            SetShaders(_quad3DBumpVertexShader, null, _currentBumpPixelShader);
        }

        /// <summary>
        /// Sets shader resource parameters. Helper method.
        /// </summary>
        /// <param name="bufferParametersStruct">Reference to a <see cref="RasterConstantData"/> structure.</param>
        /// <param name="textureSrv">The Shader resource view for the texture.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetConstantBufferParameters(ref RasterConstantData bufferParametersStruct,
                                                 ShaderResourceView textureSrv)
        {
            // Set shader external resources           
            _constantBuffer.Set(ref bufferParametersStruct);

            // Set texture
            PixelShaderStage.SetShaderResource(2, textureSrv);
        }
        #endregion

        /// <summary>
        /// Dispose method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            // The current-shader fields only alias these four, so they are not disposed
            // separately.
            _pixelShader.Dispose();
            _oitPixelShader.Dispose();
            _bumpPixelShader.Dispose();
            _oitBumpPixelShader.Dispose();

            _quad3DTextureVertexShader.Dispose();
            _quad3DBumpVertexShader.Dispose();

            _textureInputLayout.Dispose();
            _bumpInputLayout.Dispose();

            _constantBuffer.Dispose();
        }
    }
}
