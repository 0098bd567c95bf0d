using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using PatternTextures;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
    /// <summary>
    /// Abstract base class that defines shaders and members necessary for manipulating chart series visual object.
    /// </summary>
    public abstract class SeriesShaderAdapterBase : BaseShaderStageAdapter
    {
        /// <summary>
        /// Constant offset vector for marker billboarding.
        /// </summary>
        private readonly Vector2F _constVector;

        #region Layouts
        /// <summary>
        /// Pattern input layout.
        /// </summary>
        private readonly InputLayout _patternInputLayout;

        /// <summary>
        /// No pattern input layout.
        /// </summary>
        private readonly InputLayout _noPatternInputLayout;
        #endregion
        #region Vertex shaders
        /// <summary>
        /// Vertex shader for pattern series rendering.
        /// </summary>
        private readonly VertexShader _patternVertexShader;

        /// <summary>
        /// Vertex shader for no pattern and marker series rendering.
        /// </summary>
        private readonly VertexShader _noPatternVertexShader;
        #endregion
        #region Geometry shaders
        /// <summary>
        /// Geometry shader for pattern rendering.
        /// </summary>
        private readonly GeometryShader _patternGeometryShader;

        /// <summary>
        /// Geometry shader for no pattern rendering.
        /// </summary>
        private readonly GeometryShader _noPatternGeometryShader;

        /// <summary>
        /// Geometry shader for marker rendering.
        /// </summary>
        private readonly GeometryShader _markerGeometryShader;
        #endregion
        #region Pixel shaders
        /// <summary>
        /// Standart pattern pixel shader.
        /// </summary>
        private readonly PixelShader _patternPixelShader;

        /// <summary>
        /// OIT pattern pixel shader.
        /// </summary>
        private readonly PixelShader _patternOitPixelShader;

        /// <summary>
        /// Standart no pattern pixel shader.
        /// </summary>
        private readonly PixelShader _noPatternPixelShader;

        /// <summary>
        /// OIT no pattern pixel shader.
        /// </summary>
        private readonly PixelShader _noPatternOitPixelShader;

        /// <summary>
        /// Standart marker pixel shader.
        /// </summary>
        private readonly PixelShader _markerPixelShader;

        /// <summary>
        /// OIT marker pixel shader.
        /// </summary>
        private readonly PixelShader _markerOitPixelShader;
        #endregion
        #region Current pixel shaders
        /// <summary>
        /// Currently set pattern pixel shader.
        /// </summary>
        private PixelShader _currentPattenPixelShader;

        /// <summary>
        /// Currently set no pattern pixel shader.
        /// </summary>
        private PixelShader _currentNoPattenPixelShader;

        /// <summary>
        /// Currently set marker pixel shader.
        /// </summary>
        private PixelShader _currentMarkerPixelShader;
        #endregion
        #region Constant buffers
        /// <summary>
        /// Buffer holding the line width.
        /// </summary>
        private readonly GeometryConstantBuffer<LineWidthConstant> _patternConstBuffer;

        /// <summary>
        /// Buffer used for marker rendering.
        /// </summary>
        private readonly GeometryConstantBuffer<BillboardingParams> _markerConstBuffer;

        /// <summary>
        /// Buffer used for pattern scaling.
        /// </summary>
        private readonly GeometryConstantBuffer<PatternScaleConstant> _noPatternConstBuffer;
        #endregion

        #region Textures
        /// <summary>
        /// Code structure, that maps markers to textures.
        /// </summary>
        private readonly MarkerMapper _markerMapper;

        /// <summary>
        /// Pattern texture manager.
        /// </summary>
        private readonly PatternTextureMapper _texManager;
        #endregion

        #region Abstract methods
        /// <summary>
        /// Initializes pattern and no pattern vertex shaders plus input layouts.
        /// </summary>
        /// <param name="patternVertexShader">Output pattern vertex shader object.</param>
        /// <param name="noPatternVertexShader">Output no pattern vertex shader object.</param>
        /// <param name="patternInputLayout">Output pattern geometry input layout.</param>
        /// <param name="noPatternInputLayout">Output no pattern geometry input layout.</param>
        protected abstract void InitializeVertexShadersAndLayouts(out VertexShader patternVertexShader,
                                                                  out VertexShader noPatternVertexShader,
                                                                  out InputLayout patternInputLayout,
                                                                  out InputLayout noPatternInputLayout);

        /// <summary>
        /// Initializes pattern and no pattern geometry shaders.
        /// </summary>
        /// <param name="patternGeometryShader">Output pattern geometry shader object.</param>
        /// <param name="noPatternGeometryShader">Output no pattern geometry shader object.</param>
        /// <param name="markerGeometryShader">Output marker geometry shader object.</param>
        protected abstract void InitializeGeometryShaders(out GeometryShader patternGeometryShader, 
                                                          out GeometryShader noPatternGeometryShader,
                                                          out GeometryShader markerGeometryShader);

        /// <summary>
        /// Initializes standart and OIT pixel shaders for pattern rendering.
        /// </summary>
        /// <param name="pixelShader">Output pixel shader object.</param>
        /// <param name="oitPixelShader">Output OIT pixel shader object.</param>
        protected abstract void InitializePatternPixelShaders(out PixelShader pixelShader,
                                                              out PixelShader oitPixelShader);

        /// <summary>
        /// Initializes standart and OIT pixel shaders no pattern rendering.
        /// </summary>
        /// <param name="pixelShader">Output pixel shader object.</param>
        /// <param name="oitPixelShader">Output OIT pixel shader object.</param>
        protected abstract void InitializeNoPatternPixelShaders(out PixelShader pixelShader, 
                                                                out PixelShader oitPixelShader);

        /// <summary>
        /// Initializes standart and OIT pixel shaders for marker rendering.
        /// </summary>
        /// <param name="pixelShader">Output pixel shader object.</param>
        /// <param name="oitPixelShader">Output OIT pixel shader object.</param>
        protected abstract void InitializeMarkerPixelShaders(out PixelShader pixelShader, 
                                                             out PixelShader oitPixelShader);
        #endregion

        /// <summary>
        /// Default ctor, initializes shader objects from a container.
        /// </summary>
        /// <param name="renderCore">DirectX core to use</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected SeriesShaderAdapterBase(DirectXCore renderCore) : base(renderCore)
        {
            // Fixed for the adapter's lifetime; every ConfigureForMarkers call passes this same
            // offset into the billboarding parameters.
            _constVector = new Vector2F(-0.5f, -0.5f);

            #region Constant buffers
            // ConfigureForNoPattern also writes its line width into this buffer, so both the
            // pattern and the widened no-pattern geometry shaders read widths from it.
            _patternConstBuffer = new GeometryConstantBuffer<LineWidthConstant>(Device, 12);
            _markerConstBuffer = new GeometryConstantBuffer<BillboardingParams>(Device, 12);
            // Written only by ConfigureForPattern.
            _noPatternConstBuffer = new GeometryConstantBuffer<PatternScaleConstant>(Device, 6);
            #endregion

            #region Manifolds mapping
            // Both mappers are built on the same Device as the shaders and are released in
            // OnDisposing.
            _markerMapper = new MarkerMapper(Device);
            _texManager = new PatternTextureMapper(Device);
            #endregion
            #region Vertex shaders and input layouts
            // These abstract calls run from the base constructor, before any derived constructor
            // body, so overrides may use only Device and base members. The out arguments write
            // readonly fields, which is allowed only here.
            InitializeVertexShadersAndLayouts(out _patternVertexShader,
                                              out _noPatternVertexShader,
                                              out _patternInputLayout,
                                              out _noPatternInputLayout);
            #endregion
            #region Geometry shaders
            InitializeGeometryShaders(out _patternGeometryShader, 
                                      out _noPatternGeometryShader,
                                      out _markerGeometryShader);
            #endregion
            #region Pixel shaders
            // Each override fills a standard shader and an OIT shader. EnableOit and DisableOit
            // pick between them, and OnDisposing disposes both, so every override must create
            // both.
            InitializePatternPixelShaders(out _patternPixelShader, 
                                          out _patternOitPixelShader);        

            InitializeNoPatternPixelShaders(out _noPatternPixelShader, 
                                            out _noPatternOitPixelShader);

            InitializeMarkerPixelShaders(out _markerPixelShader, 
                                         out _markerOitPixelShader);
            #endregion
        }

        /// <summary>
        /// Enables OIT pixel shaders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EnableOit()
        {
            // Reference swap only; the change takes effect on the next Configure call. Before the
            // first EnableOit or DisableOit call, all three current shaders are null.
            _currentPattenPixelShader = _patternOitPixelShader;
            _currentNoPattenPixelShader = _noPatternOitPixelShader;
            _currentMarkerPixelShader = _markerOitPixelShader;
        }

        /// <summary>
        /// Disables OIT pixel shaders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DisableOit()
        {
            _currentPattenPixelShader = _patternPixelShader;
            _currentNoPattenPixelShader = _noPatternPixelShader;
            _currentMarkerPixelShader = _markerPixelShader;
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            // The current-shader fields alias the pixel shaders below and are not disposed on
            // their own.
            _patternVertexShader.Dispose();
            _noPatternVertexShader.Dispose();
            _patternInputLayout.Dispose();
            _noPatternInputLayout.Dispose();

            _patternGeometryShader.Dispose();
            _noPatternGeometryShader.Dispose();
            _markerGeometryShader.Dispose();

            _noPatternPixelShader.Dispose();
            _noPatternOitPixelShader.Dispose();

            _patternPixelShader.Dispose();
            _patternOitPixelShader.Dispose();

            _markerPixelShader.Dispose();
            _markerOitPixelShader.Dispose();

            _markerMapper.Dispose();
            _texManager.Dispose();

            _patternConstBuffer.Dispose();
            _markerConstBuffer.Dispose();
            _noPatternConstBuffer.Dispose();
        }

        /// <summary>
        /// Configures rendering state for pattern rendering.
        /// </summary>
        /// <param name="widthPixels">Pattern width in pixels.</param>
        /// <param name="pattern">Pattern type.</param>
        /// <param name="scalingAnalog">Scaling analog for a viewport.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConfigureForPattern(float widthPixels, PatternStyle pattern, Vector2F scalingAnalog)
        {
            // The pattern layout is bound together with the vertex shader it was validated
            // against, plus the pattern geometry shader and the current pattern pixel shader.
            Context.InputAssembler.InputLayout = _patternInputLayout;
            SetShaders(_patternVertexShader, _patternGeometryShader, _currentPattenPixelShader);

            var patternParams = new LineWidthConstant(widthPixels);
            _patternConstBuffer.Set(ref patternParams);

            // The scale is always 25 here; only the viewport scaling analog changes between calls.
            var noPatternParams = new PatternScaleConstant(25, scalingAnalog);
            _noPatternConstBuffer.Set(ref noPatternParams);

            // Set pattern
            Context.PixelShader.SetShaderResource(10, _texManager.GetTextureProvider(pattern));
        }

        /// <summary>
        /// Configures rendering state for no pattern rendering.
        /// </summary>
        /// <param name="widthPixels">Pattern width in pixels.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConfigureForNoPattern(float widthPixels)
        {
            // This is an exact comparison. Only a width of exactly 1 skips the geometry shader, so
            // 1.0001 takes the widened path.
            if (widthPixels.Equals(1f))
            {
                Context.InputAssembler.InputLayout = _noPatternInputLayout;
                SetShaders(_noPatternVertexShader, null, _currentNoPattenPixelShader);
            }
            else
            {
                // Other widths add the no-pattern geometry shader. It reads the width from
                // _patternConstBuffer, which is set below.
                Context.InputAssembler.InputLayout = _noPatternInputLayout;
                SetShaders(_noPatternVertexShader, _noPatternGeometryShader, _currentNoPattenPixelShader);

                var noPatternParams = new LineWidthConstant(widthPixels);
                _patternConstBuffer.Set(ref noPatternParams);
            }
        }

        /// <summary>
        /// Configures rendering state for marker rendering.
        /// </summary>
        /// <param name="markerSize">Marker size in pixels.</param>
        /// <param name="marker">Marker type.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConfigureForMarkers(int markerSize, MarkerStyle marker)
        {
            // Markers reuse the no-pattern vertex shader and layout; only the geometry and pixel
            // shaders differ. This method leaves the topology at PointList, and
            // ConfigureForPattern and ConfigureForNoPattern do not set it back.
            Context.InputAssembler.InputLayout = _noPatternInputLayout;
            SetShaders(_noPatternVertexShader, _markerGeometryShader, _currentMarkerPixelShader);

            // Set topology so the geometry shader can build a quad
            Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;

            // The same markerSize is passed for both size arguments, and every call shares the
            // constant offset.
            var markerGsParams = new BillboardingParams(markerSize, markerSize, _constVector);
            _markerConstBuffer.Set(ref markerGsParams);

            // Set marker texture
            Context.PixelShader.SetShaderResource(12, _markerMapper.GetTextureForMarker(marker));
        }

        /// <summary>
        /// Constant buffer layout holding the line width.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        private struct LineWidthConstant
        {
            /// <summary>
            /// The struct is declared as 16 bytes because Direct3D 11 requires constant buffer
            /// sizes to be multiples of 16. The 4-byte width sits at offset 0, and the remaining 12
            /// bytes are padding.
            /// </summary>
            [FieldOffset(0)]
            private readonly float _width;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LineWidthConstant(float width)
            {
                _width = width;
            }
        }

        /// <summary>
        /// Constant buffer layout holding the pattern scale and the viewport scaling analog.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        private struct PatternScaleConstant
        {
            /// <summary>
            /// 16 bytes in total: the 4-byte scale sits at offset 0 and the scaling analog starts
            /// at offset 4, directly after it, inside the same 16-byte block.
            /// </summary>
            [FieldOffset(0)]
            private readonly float _scale;

            [FieldOffset(4)]
            private readonly Vector2F _scalingAnalog;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PatternScaleConstant(float scale, Vector2F scalingAnalog)
            {
                _scale = scale;
                _scalingAnalog = scalingAnalog;
            }
        }
    }
}
