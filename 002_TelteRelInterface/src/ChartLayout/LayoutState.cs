/*
 * Holds the layout computed for one frame: the plot rectangle left inside the margins, the object
 * scaling for the target, the full output size, the plot aspect ratio and the pixel scale.
 * PictureDrawer keeps a single static instance, overwrites it on every draw and pickmap pass, and
 * reads it back while setting camera and shader parameters. Values therefore persist from one call
 * until the next overwrite.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;

namespace ChartLayout
{
    internal class LayoutState
    {
        #region Props
        /// <summary>
        /// Left and top are the scaled left and top margins, and width and height are what is left
        /// of the output after subtracting both margin pairs, so either can be zero or negative.
        /// </summary>
        private PointAndSizeF _cutoutRect;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointAndSizeF GetViewportRect()
            => _cutoutRect;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetViewportRect(PointAndSizeF value)
            => _cutoutRect = value;

        private float _onTargetObjectScaling;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetTargetObjectScaling()
            => _onTargetObjectScaling;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTargetObjectScaling(float value)
            => _onTargetObjectScaling = value;

        /// <summary>
        /// Holds the whole output size in pixels, not the margin-reduced plot area.
        /// </summary>
        private Vector2F _viewportSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2F GetContentSize()
            => _viewportSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetContentSize(Vector2F value)
            => _viewportSize = value;

        private float _aspectRatio;

        /// <summary>
        /// Two divided by the plot width and height, which is the size of one pixel in normalized
        /// device coordinates because those span two units per axis; it is a field so it can be
        /// passed by ref to the shader constant.
        /// </summary>
        public PixelSize PixelScale;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetAspectRatio()
            => _aspectRatio;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAspectRatio(float value)
            => _aspectRatio = value;

        #endregion
    }
}
