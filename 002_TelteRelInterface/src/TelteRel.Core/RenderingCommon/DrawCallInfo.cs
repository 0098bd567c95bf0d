/*
 * Carries the per-draw parameters handed to every presenter and translucent renderer.
 * PictureDrawer reuses one static instance and refills it each pass, and TranslucentRegistrar
 * changes CullMode between passes, so receivers see state that is mutated during the frame.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;

namespace TelteRel.Core.RenderingCommon
{
    public class DrawCallInfo
    {
        #region Props
        public Scales DataScales;
        public float OnTargetObjectScaling;

        public ContextView ContextView;
        public Matrix4F ViewMatrix;
        public Vector2F PixelSize;
        public CullMode CullMode;
        public DataScaleParameters DataScaleParameters;
        public bool Mode2D;
        public Viewport Viewport;
        #endregion

        #region Constructor 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawCallInfo()
        {
        }
        #endregion
    }
}
