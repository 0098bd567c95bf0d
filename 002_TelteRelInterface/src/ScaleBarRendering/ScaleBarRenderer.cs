/*
 * Draws a scale bar whose length in pixels matches a rounded world distance at the camera's
 * look-to distance. Draw gets the world height visible in the viewport from the vertical field of
 * view and that distance. It asks CountTicksCalculator for a step near the configured pixel size,
 * converts the step back to pixels, fills the bar, and draws its label. A degenerate height skips
 * the bar and draws only the label. GetScaleBarText builds the label for both paths.
 */
using System;
using TelteRel.Core.AxesRendering.TickCalculation;
using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using ChartLayout;
using LabelStyles;
using Rendering;
using RenderStates;

namespace ScaleBarRendering
{
    // ReSharper disable once EditorConfigKeywordCapitalization
    /// <summary> Представляет логику отображения масштабной линейки. </summary>
    // ReSharper disable once EditorConfigFormatErrorInspection
    internal class ScaleBarRenderer
    {
        /// <summary> Конструктор. В качестве параметров задаются отображаемые объекты. </summary>
        /// <param name="theChartCore">Сущность, обрабатывающая все вызовы отображаемых объектов.</param>
        /// <param name="theScaleBarOptions">Настройки масштабной линейки.</param>
        public ScaleBarRenderer(ChartCore theChartCore, ScaleBarOptions theScaleBarOptions)
        {
             // Both collaborators are taken from the chart core once and reused on every Draw
             // call.
             _commonFontContainer = theChartCore.RenderingDevice;
             _line2DInstancedRenderer = theChartCore.PrimitiveRenderer;
             _scaleBarOptions = theScaleBarOptions;
        }

        /// <summary> Отрисовывает масштабную линейку. </summary>
        public void Draw(Camera3D theCamera, LayoutState theLayout, DrawCallInfo theDrawCallInfo)
        {
            // Sizes under 5 pixels draw nothing, not even the label.
            if (_scaleBarOptions.SizeInPixels < 5)
                return;

            // The viewport is pushed to the render state and the view transform is reset to
            // identity, so the pixel sizes below are not transformed by a view matrix.
            var _rcCountTicksCalculator = theLayout.GetViewportRect();
            _commonFontContainer.UpdateViewports(_rcCountTicksCalculator);
            _line2DInstancedRenderer.SetViewTransform(Matrix4F.Identity);

            var theCameraViewInfo = ((BaseCamera)theCamera).GetViewInfo();
            float _parentScaling = theDrawCallInfo.OnTargetObjectScaling;
            // This is the visible height per unit of distance, 2·tan(fov/2). For a vertical field
            // of view of π/2 it is 2, so at distance 10 the viewport spans 20 world units (l0).
            double height = 2d * Math.Tan(theCamera.FieldOfViewVertical / 2d);

            float l0, stepLength, fragmentLengthInPixels;
            TextLabel text;

            float distance = theCameraViewInfo.LookTo.GetLength();

            l0 = (float)(height * distance);

            // An infinite or near-zero span cannot be split into steps, so only a label showing l0
            // itself is drawn.
            if (float.IsInfinity(l0) || Math.Abs(l0) < 1.401e-42f)
            {
                TextLabel infinityText = GetScaleBarText(l0, _parentScaling, _rcCountTicksCalculator);
                _line2DInstancedRenderer.DrawLabel(ref infinityText, theLayout.GetTargetObjectScaling());
                return;
            }
            
            CountTicksCalculator _countTicksCalculatorHeight;
            // The requested world length is l0 · SizeInPixels · scaling / viewport height. For
            // example, l0 = 20, 100 px, scaling 1 and height 500 give 4, from which the calculator
            // derives MajorStepLength.
            _countTicksCalculatorHeight = new CountTicksCalculator(l0 * _scaleBarOptions.SizeInPixels * _parentScaling / _rcCountTicksCalculator.Height, 1);
            stepLength = (float)(_countTicksCalculatorHeight.GetFragmentationInfo().MajorStepLength);

            // Converts the chosen step back to pixels. With step 4, l0 = 20 and height 500, the
            // bar is 100 px long.
            fragmentLengthInPixels = _rcCountTicksCalculator.Height * (stepLength / l0);

            // The second and fourth margin values differ by fragmentLengthInPixels, and the first
            // and third by the scaled Thickness. This matches the FillRect below, whose width is
            // fragmentLengthInPixels and height the scaled Thickness, so both shapes share length
            // and thickness.
            _line2DInstancedRenderer.FillMargins(
                new Margins4F(
                    _scaleBarOptions.OffsetInPixels * _parentScaling,
                    _rcCountTicksCalculator.Height - fragmentLengthInPixels - (_scaleBarOptions.OffsetInPixels + _scaleBarOptions.Thickness) * _parentScaling,
                    (_scaleBarOptions.OffsetInPixels + _scaleBarOptions.Thickness) * _parentScaling,
                    _rcCountTicksCalculator.Height - (_scaleBarOptions.OffsetInPixels + _scaleBarOptions.Thickness) * _parentScaling),
                _scaleBarOptions.Color);
            _line2DInstancedRenderer.FillRect(
                new PointAndSizeF(
                    (_scaleBarOptions.OffsetInPixels + _scaleBarOptions.Thickness) * _parentScaling,
                    _rcCountTicksCalculator.Height - (_scaleBarOptions.OffsetInPixels + _scaleBarOptions.Thickness) * _parentScaling,
                    fragmentLengthInPixels,
                    _scaleBarOptions.Thickness * _parentScaling),
                _scaleBarOptions.Color);

            text = GetScaleBarText(stepLength, _parentScaling, _rcCountTicksCalculator);
            _line2DInstancedRenderer.DrawLabel(ref text, theLayout.GetTargetObjectScaling());
        }

        private TextLabel GetScaleBarText(float theCountedTick, float theParentScaling, PointAndSizeF theRcCountTicksCalculator)
        {
            // _deltaX is not multiplied by the scaling. It is used both as the x position and as
            // the inset subtracted from the height divided by the scaling.
            float _deltaX = _scaleBarOptions.OffsetInPixels + _scaleBarOptions.Thickness + 3;
            TextLabel result = default(TextLabel);
            // The value uses default float-to-string conversion followed by Postfix, so 4 with "m"
            // gives "4m".
            result.Text = theCountedTick + _scaleBarOptions.Postfix;
            result.SetSize(new Vector2F(0f, -1f));
            result.SetFont(_scaleBarOptions.TickLabelFont);
            result.SetColor(_scaleBarOptions.TickLabelColor);
            result.Position = new Vector2F(_deltaX, theRcCountTicksCalculator.Height / theParentScaling - _deltaX);
            return result;
        }

        //==========================================================================================
        //== Fields

        private readonly RenderStateCache _commonFontContainer;
        private readonly PrimitiveRenderer _line2DInstancedRenderer;
        private readonly ScaleBarOptions _scaleBarOptions;
    }
}
